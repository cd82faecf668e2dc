using System;

namespace Ac.Products
{
    /// <summary>
    /// An installation of a package: the folder it is installed in and its installed components.
    /// </summary>
    public class InstalledPackageBase
    {
        internal InstalledPackageBase(string id, string installationFolder, Version version, InstalledComponentCollection installedComponents)
        {
            Id = id;
            InstallationFolder = installationFolder;
            Version = version;
            InstalledComponents = installedComponents;
        }

        /// <summary>The id of the installed package.</summary>
        public string Id { get; }

        /// <summary>Absolute path of the installation folder.</summary>
        public string InstallationFolder { get; }

        /// <summary>Version of the add-in assembly the installation was found from; null when unknown.</summary>
        public Version Version { get; }

        public InstalledComponentCollection InstalledComponents { get; }
    }
}
