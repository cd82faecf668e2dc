/*
 * Turns a saved recursive filter set into a filter tree: each set becomes a composition filter
 * chosen by its boolean operation, holding its converted persisted filters plus one child per
 * nested set, built the same way.
 */
#nullable enable

using MelreRel.Common.Filtering.Implementations;
using MelreRel.Common.Filtering.Implementations.LogicFilters;
using MelreRel.Common.Filtering.Interfaces;
using MelreRel.Common.Filtering.Model;
using MelreRel.CommonControls.Filtering.Implementations.Persistance;
using System;
using System.Collections.Generic;

namespace MelreRel.CommonControls.Filtering.Implementations.RecursiveFilter.Model
{
    public static class RecursiveFilteringRulesConverterToFilter<TElement,TParameter>
    {
        public static IFilter<TElement> ConstructRecursiveFilter(RecursiveFilterSetModel model,
            List<IFilterBy<TElement,TParameter,object>> availableFilters, 
            ICompositionFilter<TElement>? filterComposition = null)
        {
            try
            {
                // The set's boolean operation picks the composition, so every filter added below
                // is combined by that operation.
                filterComposition = new CompositionElementFilterFactory<TElement>().Construct(model.BooleanOperation);

                foreach (var filter in model.Filters)
                {
                    var element = PersitedFilterWithBooleanOperationManager<TElement, TParameter>.ConvertToParameterValueFilter(availableFilters, filter);
                    // Persisted filters that convert to null are left out.
                    if (element != null)
                        filterComposition.Filters.Add(element);
                }

                if (model.RecursiveSets != null)
                {
                    foreach (var recursiveSetModel in model.RecursiveSets)
                    {
                        // Nested sets recurse to any depth, and each result becomes one child of
                        // this composition.
                        var filter = ConstructRecursiveFilter(recursiveSetModel, availableFilters, filterComposition);
                        filterComposition.Filters.Add(filter);
                    }
                }

                return filterComposition;
            }
            catch (Exception e)
            {

            }

            // Reached only when building throws, so the caller gets an empty filter instead of an
            // exception.
            return new EmptyFilter<TElement>();
        }
    }
}
