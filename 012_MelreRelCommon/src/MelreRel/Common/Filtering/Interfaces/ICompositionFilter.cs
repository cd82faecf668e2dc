using System.Collections.Generic;

namespace MelreRel.Common.Filtering.Interfaces
{
    /// <summary>
    /// A filter made of other filters, joined by one boolean operation.
    /// </summary>
    public interface ICompositionFilter<TElement> : IFilter<TElement>
    {
        /// <summary>
        /// The member filters.
        /// </summary>
        IList<IFilter<TElement>> Filters { get; }
    }
}
