using System;

namespace Ac.Products
{
    /// <summary>
    /// The identity of a package or component.
    /// </summary>
    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>Ids are GUID strings and compare without regard to case.</summary>
        internal bool HasId(string id) => string.Equals(Id, id, StringComparison.OrdinalIgnoreCase);
    }
}
