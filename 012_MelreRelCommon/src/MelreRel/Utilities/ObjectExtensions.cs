using System;
using System.Globalization;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Conversions of boxed values.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as int: a boxed number is converted, a string is parsed (invariant culture).
        /// </summary>
        public static int Cast_Int(this object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
