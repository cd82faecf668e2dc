namespace Ac.AppApi
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace Ac.AppApi, which exists in their metadata
    /// only through a public type.
    /// </summary>
    public static class AppApiNamespace
    {
    }
}
