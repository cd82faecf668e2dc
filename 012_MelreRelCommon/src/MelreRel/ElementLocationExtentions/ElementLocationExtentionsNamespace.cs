namespace MelreRel.ElementLocationExtentions
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.ElementLocationExtentions, which
    /// exists in their metadata only through a public type.
    /// </summary>
    public static class ElementLocationExtentionsNamespace
    {
    }
}
