namespace MelreRel.Repository.Data.Factory.Interfaces
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace MelreRel.Repository.Data.Factory.Interfaces,
    /// which exists in their metadata only through a public type.
    /// </summary>
    public static class InterfacesNamespace
    {
    }
}
