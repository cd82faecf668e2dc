using Autodesk.Revit.DB;

namespace MelreRel.Utilities.Extensions
{
    /// <summary>
    /// Extensions of element ids.
    /// </summary>
    public static class ElementIdExtensions
    {
        /// <summary>
        /// The integer value of the id as a long; -1 (the invalid id) for null.
        /// </summary>
        public static long IntOrLong(this ElementId id)
        {
            return id == null ? -1L : id.Value;
        }
    }
}
