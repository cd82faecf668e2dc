namespace Ac.Products
{
    /// <summary>
    /// One software of a package: its id, display name and parameters.
    /// </summary>
    public class Component
    {
        internal Component(ProductDefinition definition, string displayName, string libraryLocation, ComponentParameters parameters)
        {
            Definition = definition;
            DisplayName = displayName;
            LibraryLocation = libraryLocation;
            Parameters = parameters;
        }

        public ProductDefinition Definition { get; }

        /// <summary>The product name shown to the user.</summary>
        public string DisplayName { get; }

        public ComponentParameters Parameters { get; }

        /// <summary>The library folder as the manifest gives it, relative to the installation; null for none.</summary>
        internal string LibraryLocation { get; }
    }
}
