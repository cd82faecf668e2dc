namespace MelreRel.Utilities.PathExecution
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.Utilities.PathExecution, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class PathExecutionNamespace
    {
    }
}
