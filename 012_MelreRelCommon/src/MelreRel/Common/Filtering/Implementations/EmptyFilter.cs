using MelreRel.Common.Filtering.Interfaces;

namespace MelreRel.Common.Filtering.Implementations
{
    /// <summary>
    /// Applies no restriction: every element passes.
    /// </summary>
    public class EmptyFilter<TElement> : IFilter<TElement>
    {
        public bool Passes(TElement element)
        {
            return true;
        }
    }
}
