namespace MelreRel.Common.ValueProviders.Interfaces
{
    /// <summary>Given an input, provides a value.</summary>
    public interface IValueProvider<TInput, TOutput>
    {
        TOutput Provide(TInput input);
    }
}
