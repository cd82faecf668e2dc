using System.Collections.Generic;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Helpers for collections.
    /// </summary>
    public static class CollectionUtils
    {
        /// <summary>
        /// True when <paramref name="list"/> is null or has no items.
        /// </summary>
        public static bool IsNullOrEmptyIList<T>(IList<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
