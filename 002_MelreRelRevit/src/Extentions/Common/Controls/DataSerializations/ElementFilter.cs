using System.Collections.Generic;
using MelreRel.Utilities.AppDomainUtils;

namespace MelreRel.Revit.Extentions.Common.Controls.DataSerializations
{
    /// <summary>
    /// The fields (parameters) an element browser works with, and the name of the grouping file
    /// that holds what is chosen from them.
    /// </summary>
    public class ElementFilter
    {
        public List<Field> Fields { get; set; } = new List<Field>();

        /// <summary>Name of the grouping file in the per-user data folder.</summary>
        public string GroupingFileName { get; set; }

        public ElementFilter()
        {
        }

        /// <summary>
        /// Reads the grouping file from the per-user data folder; null when it is missing or
        /// unreadable.
        /// </summary>
        public ElementFilterSelected DeserializeSelected()
        {
            if (string.IsNullOrEmpty(GroupingFileName))
                return null;
            return ApplicationData.DeserializeXml(typeof(ElementFilterSelected), GroupingFileName) as ElementFilterSelected;
        }
    }
}
