using System.Collections.Generic;
using System.Linq;
using MelreRel.Common.Filtering.Interfaces;

namespace MelreRel.CommonControls.Filtering.Implementations.Persistance
{
    /// <summary>
    /// Turns saved filter rules back into filters.
    /// </summary>
    public static class PersitedFilterWithBooleanOperationManager<TElement, TParameter>
    {
        /// <summary>
        /// The available filter named by <paramref name="rule"/>, set to the rule's value; null when
        /// no available filter has that name.
        /// </summary>
        public static IFilter<TElement> ConvertToParameterValueFilter(
            List<IFilterBy<TElement, TParameter, object>> availableFilters, PersistedFilterRule rule)
        {
            var filter = availableFilters.FirstOrDefault(f => f.Name == rule.FilterName);
            return filter?.WithValue(rule.Value);
        }
    }
}
