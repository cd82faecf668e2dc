namespace MelreRel.EARevit.Utilities
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.EARevit.Utilities, which exists in
    /// their metadata only through a public type.
    /// </summary>
    public static class EARevitUtilitiesNamespace
    {
    }
}
