namespace MelreRel.Common.Filtering.Interfaces
{
    /// <summary>
    /// Decides whether an element passes.
    /// </summary>
    public interface IFilter<TElement>
    {
        /// <summary>
        /// True when <paramref name="element"/> passes the filter.
        /// </summary>
        bool Passes(TElement element);
    }
}
