namespace MelreRel.Utilities.Math
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.Utilities.Math, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class MathNamespace
    {
    }
}
