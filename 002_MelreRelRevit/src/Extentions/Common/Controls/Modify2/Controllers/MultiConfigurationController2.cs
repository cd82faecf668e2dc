using System.Collections.Generic;
using System.Linq;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;

namespace MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// Keeps the column configurations of an element browser, one per selected-parameters file,
    /// in memory under the configuration key for as long as the process runs.
    /// </summary>
    public class MultiConfigurationController2
    {
        private class Configuration
        {
            public List<Field> Fields;
            public List<string> GroupingFields;
        }

        private static readonly Dictionary<string, Dictionary<string, Configuration>> Store =
            new Dictionary<string, Dictionary<string, Configuration>>();

        public MultiConfigurationController2(string configKey)
        {
            ConfigKey = configKey;
        }

        public string ConfigKey { get; }

        public SortFilterController2 SortFilterController { get; set; }

        /// <summary>
        /// Set by a browser once it has loaded its configuration. A controller that closes the
        /// browser for a refresh sets it back to false.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// The configuration kept for the selected-parameters file; false when none is kept.
        /// </summary>
        public bool TryGetConfiguration(string parametersFileName, out ElementFilter filter, out ElementFilterSelected selected)
        {
            filter = null;
            selected = null;
            if (!Store.TryGetValue(ConfigKey, out Dictionary<string, Configuration> configurations) ||
                !configurations.TryGetValue(parametersFileName ?? "", out Configuration configuration))
                return false;

            filter = new ElementFilter { Fields = configuration.Fields.Select(Copy).ToList() };
            selected = new ElementFilterSelected { GroupingFields = configuration.GroupingFields.ToList() };
            return true;
        }

        /// <summary>Keeps the configuration for the selected-parameters file.</summary>
        public void SetConfiguration(string parametersFileName, ElementFilter filter, ElementFilterSelected selected)
        {
            if (!Store.TryGetValue(ConfigKey, out Dictionary<string, Configuration> configurations))
            {
                configurations = new Dictionary<string, Configuration>();
                Store[ConfigKey] = configurations;
            }
            configurations[parametersFileName ?? ""] = new Configuration
            {
                Fields = (filter?.Fields ?? new List<Field>()).Select(Copy).ToList(),
                GroupingFields = (selected?.GroupingFields ?? new List<string>()).ToList()
            };
        }

        private static Field Copy(Field field)
        {
            return new Field { Name = field.Name, mlCode = field.mlCode, GroupCollection = field.GroupCollection.ToList() };
        }
    }
}
