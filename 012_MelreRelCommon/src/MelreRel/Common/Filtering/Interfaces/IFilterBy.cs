namespace MelreRel.Common.Filtering.Interfaces
{
    /// <summary>
    /// A filter on the value of one parameter (of type <typeparamref name="TParameter"/>) of the
    /// element, compared against a value of type <typeparamref name="TValue"/>.
    /// </summary>
    public interface IFilterBy<TElement, TParameter, TValue> : IFilter<TElement>
    {
        /// <summary>
        /// Name under which saved rules refer to this filter.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// A filter of the same kind, on the same parameter, that compares against
        /// <paramref name="value"/>.
        /// </summary>
        IFilterBy<TElement, TParameter, TValue> WithValue(TValue value);
    }
}
