namespace MelreRel.EARevit.Elements.Strukture
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.EARevit.Elements.Strukture, which
    /// exists in their metadata only through a public type.
    /// </summary>
    public static class StruktureNamespace
    {
    }
}
