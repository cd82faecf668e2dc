using System;
using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Regeneration of a document, called as an extension or as a static method.
    /// </summary>
    public static class DocumentRefreshUtils
    {
        /// <summary>
        /// Regenerates the document so that parameter changes are seen by later reads; errors are
        /// swallowed.
        /// </summary>
        public static void RegenerateDocument(this Document doc)
        {
            try
            {
                doc?.Regenerate();
            }
            catch (Exception)
            {
            }
        }
    }
}
