using System;
using System.Collections.Generic;

namespace Ac.Products
{
    /// <summary>
    /// The named parameters of a component.
    /// </summary>
    public class ComponentParameters
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.Ordinal);

        internal ComponentParameters(IEnumerable<Tuple<string, string>> values)
        {
            foreach (Tuple<string, string> value in values)
            {
                if (!string.IsNullOrEmpty(value.Item1)) _values[value.Item1] = value.Item2;
            }
        }

        /// <summary>
        /// The value of the parameter; null when the component has no such parameter.
        /// </summary>
        public string GetValue(string name)
        {
            if (name == null) return null;
            _values.TryGetValue(name, out string value);
            return value;
        }
    }
}
