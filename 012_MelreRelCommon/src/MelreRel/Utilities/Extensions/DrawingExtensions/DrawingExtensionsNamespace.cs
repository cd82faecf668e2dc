namespace MelreRel.Utilities.Extensions.DrawingExtensions
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.Utilities.Extensions.DrawingExtensions, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class DrawingExtensionsNamespace
    {
    }
}
