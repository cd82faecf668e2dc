using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// A browser controller whose columns and tree levels come from two files, each a serialized
    /// List&lt;ParameterInfo&gt;. A file name without a folder is looked up beside the add-in
    /// assembly; when a file is missing, the default built-in parameters are used.
    /// </summary>
    public class ElementInfoControler4SelectedParameters : BidBrowserControler
    {
        public string ParametersFileName;
        public string GroupingsFileName;
        public BuiltInParameter[] DefaultParameters;
        public BuiltInParameter[] DefaultGrouping;

        public ElementInfoControler4SelectedParameters(string parametersFileName, string groupingsFileName, BuiltInParameter[] defaultParameters, BuiltInParameter[] defaultGrouping)
        {
            ParametersFileName = parametersFileName;
            GroupingsFileName = groupingsFileName;
            DefaultParameters = defaultParameters;
            DefaultGrouping = defaultGrouping;
        }

        /// <summary>The parameters shown as grid columns.</summary>
        public List<ParameterInfo> ReadSelectedParameters()
        {
            return ReadParameters(ParametersFileName, DefaultParameters);
        }

        /// <summary>The parameters that group the rows in the tree.</summary>
        public List<ParameterInfo> ReadGroupingParameters()
        {
            return ReadParameters(GroupingsFileName, DefaultGrouping);
        }

        private List<ParameterInfo> ReadParameters(string fileName, BuiltInParameter[] defaults)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string path = Path.Combine(Path.GetDirectoryName(typeof(ElementInfoControler4SelectedParameters).Assembly.Location), fileName);
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        return (List<ParameterInfo>)new XmlSerializer(typeof(List<ParameterInfo>)).Deserialize(stream);
                    }
                }
            }
            return (defaults ?? new BuiltInParameter[0])
                .Select(p => new ParameterInfo { Name = LabelUtils.GetLabelFor(p), mlCode = p.ToString() })
                .ToList();
        }
    }
}
