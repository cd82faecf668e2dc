using System.Collections.Generic;
using System.IO;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using MelreRel.Utilities;

namespace MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// The default configuration of a browser controller: the selected-parameters and grouping
    /// files of the controller, read from the "BE" folder of its library. What has been read is
    /// kept in memory under the configuration key, so the library is read once per process.
    /// </summary>
    public class DefaultConfigurationControler
    {
        /// <summary>Folder of the library that holds the default configuration files.</summary>
        public const string LibraryFolder = "BE";

        private static readonly Dictionary<string, object> Store = new Dictionary<string, object>();

        private readonly ElementInfoControlerModify2 _controller;
        private readonly string _configKey;

        public DefaultConfigurationControler(ElementInfoControlerModify2 controller, string configKey)
        {
            _controller = controller;
            _configKey = configKey;
        }

        /// <summary>
        /// Adds the parameters of the default selected-parameters file to the filter, each in the
        /// given group. Nothing is added when the file is missing.
        /// </summary>
        public void SetDefaultSelectedParameters(Group groupingSelectedParameters, ref ElementFilter elementFilter)
        {
            List<ParameterInfo> parameters = Read(typeof(List<ParameterInfo>), _controller.selectedParametersFileName) as List<ParameterInfo>;
            if (parameters == null)
                return;

            if (elementFilter == null)
                elementFilter = new ElementFilter();
            foreach (ParameterInfo parameter in parameters)
            {
                Field field = new Field { Name = parameter.Name, mlCode = parameter.mlCode };
                field.GroupCollection.Add(groupingSelectedParameters?.Name);
                elementFilter.Fields.Add(field);
            }
        }

        /// <summary>
        /// The default grouping file's content; an empty grouping when the file is missing.
        /// </summary>
        public void SetDefaultFilterSelected(ElementFilter filter, ref ElementFilterSelected filterSelected)
        {
            ElementFilterSelected selected = Read(typeof(ElementFilterSelected), _controller.groupingFileName) as ElementFilterSelected;
            filterSelected = new ElementFilterSelected();
            if (selected != null)
                filterSelected.GroupingFields.AddRange(selected.GroupingFields);
        }

        private object Read(System.Type type, string fileName)
        {
            if (string.IsNullOrEmpty(_controller.LibraryLocation) || string.IsNullOrEmpty(fileName))
                return null;

            string path = Path.Combine(_controller.LibraryLocation, LibraryFolder, fileName);
            string key = _configKey + "|" + path;
            if (!Store.TryGetValue(key, out object value))
            {
                value = File.Exists(path) ? SerializationUtils.Serializer.DeserializeXml(type, path, false, false) : null;
                if (value != null)
                    Store[key] = value;
            }
            return value;
        }
    }
}
