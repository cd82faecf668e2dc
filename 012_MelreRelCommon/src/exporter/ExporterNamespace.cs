namespace exporter
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace exporter, which exists in their metadata only
    /// through a public type.
    /// </summary>
    public static class ExporterNamespace
    {
    }
}
