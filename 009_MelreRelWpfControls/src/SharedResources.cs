using System.Windows;

namespace MelreRel.Wpf.Controls
{
    /// <summary>
    /// Resources shared by the maker's WPF libraries (icon templates and the like), held in one
    /// dictionary loaded on first use.
    /// </summary>
    public static class SharedResources
    {
        private static ResourceDictionary _resources;

        /// <summary>
        /// The resource stored under <paramref name="key"/>; null when there is none.
        /// </summary>
        public static object GetResource(string key)
        {
            if (_resources == null)
                _resources = new SharedResourceDictionary();

            return _resources[key];
        }
    }
}
