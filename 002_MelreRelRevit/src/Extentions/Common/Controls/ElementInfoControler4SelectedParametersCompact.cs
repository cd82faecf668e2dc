using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Controller of the compact element browser. The rows come from a table with an element
    /// column (given to BuildTable or to the constructor) or from a list of elements; BuildTable
    /// adds one text column per selected parameter.
    /// </summary>
    public class ElementInfoControler4SelectedParametersCompact : ElementInfoControler4SelectedParameters
    {
        public List<ElementInfoCS> AllElements;
        public DataTable Data;

        public ElementInfoControler4SelectedParametersCompact(
            string parametersFileName,
            string groupingsFileName,
            BuiltInParameter[] defaultParameters,
            BuiltInParameter[] defaultGrouping,
            List<ElementInfoCS> allElements)
            : base(parametersFileName, groupingsFileName, defaultParameters, defaultGrouping)
        {
            AllElements = allElements;
        }

        public ElementInfoControler4SelectedParametersCompact(
            string parametersFileName,
            string groupingsFileName,
            BuiltInParameter[] defaultParameters,
            BuiltInParameter[] defaultGrouping,
            DataTable data,
            string elementColumnName)
            : base(parametersFileName, groupingsFileName, defaultParameters, defaultGrouping)
        {
            Data = data;
            ElementColumnName = elementColumnName;
        }

        public ElementInfoControler4SelectedParametersCompact(string parametersFileName, string groupingsFileName)
            : base(parametersFileName, groupingsFileName, null, null)
        {
        }

        /// <summary>
        /// A copy of the table (data, else the constructor's table, else one row per element)
        /// with a text column per selected parameter, filled from each row's element when
        /// readValues is set. Sets the browser's selected parameters, adds them to its
        /// parameters and hides the element column and hiddenColumns. Null when there is no
        /// table or it has no element column.
        /// </summary>
        protected DataTable BuildTable(DataTable data, ElementBrowserCompact browser, string[] hiddenColumns, bool readValues)
        {
            DataTable table = (data ?? Data)?.Copy();
            if (table == null && AllElements != null)
            {
                table = new DataTable();
                table.Columns.Add(ElementColumnName, typeof(object));
                foreach (ElementInfoCS info in AllElements) table.Rows.Add(info);
            }
            if (table == null || !table.Columns.Contains(ElementColumnName)) return null;

            GroupingParameters = ReadGroupingParameters();
            browser.selectedParameters = ReadSelectedParameters();
            var shown = new List<ParameterInfo>(browser.selectedParameters);
            if (browser.AddBidGoupingParameters)
            {
                shown.AddRange(GroupingParameters.Where(g => !shown.Any(s => s.Name == g.Name)));
            }

            var added = new List<string>();
            foreach (ParameterInfo parameter in shown)
            {
                browser.allParameters[parameter.Name] = parameter;
                if (table.Columns.Contains(parameter.Name)) continue;
                table.Columns.Add(parameter.Name, typeof(string));
                added.Add(parameter.Name);
            }

            browser.hiddenColumns.Add(ElementColumnName);
            foreach (string column in hiddenColumns ?? new string[0]) browser.hiddenColumns.Add(column);

            if (readValues)
            {
                foreach (DataRow row in table.Rows)
                {
                    Element element = GetElement(row[ElementColumnName]);
                    if (element == null) continue;
                    foreach (string name in added) row[name] = GetParameterText(element, name);
                }
            }
            return table;
        }
    }
}
