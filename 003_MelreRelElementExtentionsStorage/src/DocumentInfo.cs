using Autodesk.Revit.DB;

namespace MelreRel.ElementExtentions
{
    public static class DocumentInfo
    {
        /// <summary>The document a link instance shows; null for anything else.</summary>
        public static Document GetLinkedDocument(Instance instance)
        {
            return (instance as RevitLinkInstance)?.GetLinkDocument();
        }
    }
}
