using System.Collections.Generic;

namespace MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// Sort and filter settings of an element browser. The sort column and direction are kept in
    /// memory under the configuration key for as long as the process runs, so the next browser
    /// opened with the same key sorts the same way.
    /// </summary>
    public class SortFilterController2
    {
        private class SortSettings
        {
            public string Column;
            public bool Descending;
        }

        private static readonly Dictionary<string, SortSettings> Store = new Dictionary<string, SortSettings>();

        public SortFilterController2(string configKey)
        {
            ConfigKey = configKey;
        }

        public string ConfigKey { get; }

        /// <summary>
        /// True: the browser lists the selected elements only. False: every element of the chosen
        /// categories.
        /// </summary>
        public bool FromSelection { get; set; }

        /// <summary>Name of the column the rows are sorted by; null for none.</summary>
        public string SortColumn
        {
            get => Store.TryGetValue(ConfigKey, out SortSettings settings) ? settings.Column : null;
            set => GetSettings().Column = value;
        }

        public bool SortDescending
        {
            get => Store.TryGetValue(ConfigKey, out SortSettings settings) && settings.Descending;
            set => GetSettings().Descending = value;
        }

        private SortSettings GetSettings()
        {
            if (!Store.TryGetValue(ConfigKey, out SortSettings settings))
            {
                settings = new SortSettings();
                Store[ConfigKey] = settings;
            }
            return settings;
        }
    }
}
