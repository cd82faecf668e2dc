using System.Collections.Generic;
using Autodesk.Revit.DB;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// What the element browser's grid control needs from a controller: the column of the table
    /// that holds each row's element, and the parameters that group the rows in the tree.
    /// </summary>
    public class BidBrowserControler
    {
        /// <summary>
        /// The element column of the browser tables (an Element or an ElementInfoCS per row).
        /// </summary>
        public const string DefaultElementColumnName = "AGAElementHid";

        public string ElementColumnName = DefaultElementColumnName;

        /// <summary>Tree levels, outermost first; empty puts every row under the root.</summary>
        public List<ParameterInfo> GroupingParameters = new List<ParameterInfo>();

        /// <summary>
        /// The element of a table cell: the Element itself or the one an ElementInfoCS wraps.
        /// </summary>
        public static Element GetElement(object cell)
        {
            ElementInfoCS info = cell as ElementInfoCS;
            return info != null ? info.Element : cell as Element;
        }

        /// <summary>
        /// The parameter's value as Revit shows it (text, or the formatted value with units);
        /// empty when the element has no such parameter or no value.
        /// </summary>
        public static string GetParameterText(Element element, string parameterName)
        {
            Parameter p = element?.LookupParameter(parameterName);
            if (p == null || !p.HasValue) return "";
            return (p.StorageType == StorageType.String ? p.AsString() : p.AsValueString()) ?? "";
        }
    }
}
