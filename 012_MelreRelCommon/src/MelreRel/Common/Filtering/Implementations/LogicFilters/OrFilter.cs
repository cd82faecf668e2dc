using System.Collections.Generic;
using System.Linq;
using MelreRel.Common.Filtering.Interfaces;

namespace MelreRel.Common.Filtering.Implementations.LogicFilters
{
    /// <summary>
    /// Passes an element that passes at least one member filter; with no members, none passes.
    /// </summary>
    public class OrFilter<TElement> : ICompositionFilter<TElement>
    {
        public IList<IFilter<TElement>> Filters { get; } = new List<IFilter<TElement>>();

        public bool Passes(TElement element)
        {
            return Filters.Any(filter => filter.Passes(element));
        }
    }
}
