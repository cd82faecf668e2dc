namespace Ac.Products
{
    /// <summary>
    /// A component as installed: where its library is.
    /// </summary>
    public class InstalledComponent
    {
        internal InstalledComponent(string id, string libraryLocation)
        {
            Id = id;
            LibraryLocation = libraryLocation;
        }

        public string Id { get; }

        /// <summary>Absolute path of the component's library folder; null when it has none.</summary>
        public string LibraryLocation { get; }
    }
}
