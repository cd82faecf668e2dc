using System.IO;
using Autodesk.Revit.DB;

namespace MelreRel.Revit.Extentions.Utilities
{
    /// <summary>Finds the add-in's data library: the installed folder, with a Metric and an Imperial branch.</summary>
    public static class LibraryUtilities
    {
        /// <summary>The installed library folder; null when it is not set or does not exist.</summary>
        public static string GetInstalledLibraryLocation(string componentLibraryLocation)
        {
            if (string.IsNullOrEmpty(componentLibraryLocation) || !Directory.Exists(componentLibraryLocation)) return null;
            return componentLibraryLocation;
        }

        /// <summary>
        /// The library for the document's units: the Metric or Imperial folder of the installed
        /// library, or with byUnits false the installed library itself; null when it does not exist.
        /// </summary>
        public static string GetLibraryLocation(DisplayUnit units, string installedLocation, bool byUnits)
        {
            if (installedLocation == null) return null;
            string location = byUnits ? Path.Combine(installedLocation, units == DisplayUnit.METRIC ? "Metric" : "Imperial") : installedLocation;
            return Directory.Exists(location) ? location : null;
        }
    }
}
