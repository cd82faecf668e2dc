/*
 * Turns a BooleanOperation into a new AndFilter or OrFilter with no members, leaving its Filters
 * list to be filled; while it stays empty, And passes every element and Or passes none.
 */
using System;
using MelreRel.Common.Filtering.Interfaces;
using MelreRel.Common.Filtering.Model;

namespace MelreRel.Common.Filtering.Implementations.LogicFilters
{
    /// <summary>
    /// Makes an empty composition filter for a boolean operation.
    /// </summary>
    public class CompositionElementFilterFactory<TElement>
    {
        public ICompositionFilter<TElement> Construct(BooleanOperation operation)
        {
            switch (operation)
            {
                case BooleanOperation.And:
                    return new AndFilter<TElement>();
                case BooleanOperation.Or:
                    return new OrFilter<TElement>();
                default:
                    // Only a value outside And and Or, such as (BooleanOperation)2, reaches this.
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }
    }
}
