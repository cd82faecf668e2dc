using Autodesk.Revit.DB;

namespace MelreRel.ElementExtentions.StorageClasses
{
    /// <summary>One pair: a related (host) element and the element inserted for it.</summary>
    public class InsertedElementDataItem
    {
        public Element RelatedElement;
        public Element InsertedElement;

        public InsertedElementDataItem()
        {
        }
    }
}
