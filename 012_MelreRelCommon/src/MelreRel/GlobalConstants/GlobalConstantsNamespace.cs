namespace MelreRel.GlobalConstants
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.GlobalConstants, which exists in
    /// their metadata only through a public type.
    /// </summary>
    public static class GlobalConstantsNamespace
    {
    }
}
