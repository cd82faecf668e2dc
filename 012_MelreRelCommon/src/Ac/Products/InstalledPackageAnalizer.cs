using System;
using System.IO;
using System.Reflection;

namespace Ac.Products
{
    /// <summary>
    /// Finds the installation of a package.
    /// </summary>
    public static class InstalledPackageAnalizer
    {
        /// <summary>
        /// The installation that contains the assembly: its folder, with each component's library
        /// resolved against that folder. Null when the package is null or the folder does not exist.
        /// </summary>
        public static InstalledPackageBase GetInstalledPackage(Package package, string assemblyLocation)
        {
            if (package == null || string.IsNullOrEmpty(assemblyLocation)) return null;
            string folder = Path.GetDirectoryName(Path.GetFullPath(assemblyLocation));
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return null;

            InstalledComponentCollection installedComponents = new InstalledComponentCollection();
            foreach (Component component in package.Components.All)
            {
                string library = string.IsNullOrEmpty(component.LibraryLocation)
                    ? null
                    : Path.GetFullPath(Path.Combine(folder, component.LibraryLocation));
                installedComponents.Add(new InstalledComponent(component.Definition.Id, library));
            }

            return new InstalledPackageBase(package.Definition.Id, folder, GetVersion(assemblyLocation), installedComponents);
        }

        private static Version GetVersion(string assemblyLocation)
        {
            try
            {
                return AssemblyName.GetAssemblyName(assemblyLocation).Version;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
