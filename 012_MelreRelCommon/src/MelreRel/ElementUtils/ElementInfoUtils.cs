using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Information about an element.
    /// </summary>
    public static class ElementInfoUtils
    {
        /// <summary>
        /// The element's type; null (no exception) for elements without a type, such as rooms.
        /// </summary>
        public static ElementType GetObjectTypeAsElementType(Element e)
        {
            return e.GetObjectTypeAsElement() as ElementType;
        }
    }
}
