namespace MelreRel.Utilities.Processes
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.Utilities.Processes, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class ProcessesNamespace
    {
    }
}
