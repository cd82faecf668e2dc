using System.Collections.Generic;
using System.Linq;

namespace Ac.Products
{
    /// <summary>
    /// The components of a package.
    /// </summary>
    public class ComponentCollection
    {
        private readonly List<Component> _components = new List<Component>();

        /// <summary>
        /// The component with this id; null when the package has none.
        /// </summary>
        public Component GetComponent(string id)
        {
            return _components.FirstOrDefault(c => c.Definition.HasId(id));
        }

        internal void Add(Component component) => _components.Add(component);

        internal IEnumerable<Component> All => _components;
    }
}
