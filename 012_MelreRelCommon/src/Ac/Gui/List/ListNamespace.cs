namespace Ac.Gui.List
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace Ac.Gui.List, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class ListNamespace
    {
    }
}
