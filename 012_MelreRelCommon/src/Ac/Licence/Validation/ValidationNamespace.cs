namespace Ac.Licence.Validation
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace Ac.Licence.Validation, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class ValidationNamespace
    {
    }
}
