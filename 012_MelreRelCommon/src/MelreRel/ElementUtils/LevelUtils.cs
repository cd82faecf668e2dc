using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Level of an element.
    /// </summary>
    public static class LevelUtils
    {
        /// <summary>
        /// The level the element is placed on; null when it has none.
        /// </summary>
        public static Level Level(Element e)
        {
            if (e?.Document == null || e.LevelId == null) return null;
            return e.Document.GetElement(e.LevelId) as Level;
        }
    }
}
