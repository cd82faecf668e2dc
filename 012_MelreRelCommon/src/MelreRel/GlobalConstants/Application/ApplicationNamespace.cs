namespace MelreRel.GlobalConstants.Application
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.GlobalConstants.Application, which
    /// exists in their metadata only through a public type.
    /// </summary>
    public static class GlobalConstantsApplicationNamespace
    {
    }
}
