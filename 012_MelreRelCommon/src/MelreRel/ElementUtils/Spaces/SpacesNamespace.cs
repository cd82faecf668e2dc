namespace MelreRel.ElementUtils.Spaces
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.ElementUtils.Spaces, which exists in
    /// their metadata only through a public type.
    /// </summary>
    public static class SpacesNamespace
    {
    }
}
