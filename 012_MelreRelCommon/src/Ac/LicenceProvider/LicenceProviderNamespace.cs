namespace Ac.LicenceProvider
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace Ac.LicenceProvider, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class LicenceProviderNamespace
    {
    }
}
