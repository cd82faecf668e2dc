using System.Collections.Generic;
using System.Linq;
using MelreRel.Common.Filtering.Interfaces;

namespace MelreRel.Common.Filtering.Implementations.LogicFilters
{
    /// <summary>
    /// Passes an element that passes every member filter; with no members, every element passes.
    /// </summary>
    public class AndFilter<TElement> : ICompositionFilter<TElement>
    {
        public IList<IFilter<TElement>> Filters { get; } = new List<IFilter<TElement>>();

        public bool Passes(TElement element)
        {
            return Filters.All(filter => filter.Passes(element));
        }
    }
}
