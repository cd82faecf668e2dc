namespace Ac.Products.Revit
{
    /// <summary>
    /// Placeholder: other assemblies import the namespace Ac.Products.Revit, which exists in their
    /// metadata only through a public type.
    /// </summary>
    public static class ProductsRevitNamespace
    {
    }
}
