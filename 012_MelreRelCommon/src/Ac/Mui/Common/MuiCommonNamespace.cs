namespace Ac.Mui.Common
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace Ac.Mui.Common, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class MuiCommonNamespace
    {
    }
}
