using System.Collections.Generic;
using System.Linq;

namespace Ac.Products
{
    /// <summary>
    /// The installed components of an installation.
    /// </summary>
    public class InstalledComponentCollection
    {
        private readonly List<InstalledComponent> _components = new List<InstalledComponent>();

        /// <summary>
        /// The installed component with this id; null when the installation has none.
        /// </summary>
        public InstalledComponent GetInstalledComponent(string id)
        {
            return _components.FirstOrDefault(c => string.Equals(c.Id, id, System.StringComparison.OrdinalIgnoreCase));
        }

        internal void Add(InstalledComponent component) => _components.Add(component);
    }
}
