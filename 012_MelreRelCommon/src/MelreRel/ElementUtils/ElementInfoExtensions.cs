using Autodesk.Revit.DB;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// The type and phase of an element.
    /// </summary>
    public static class ElementInfoExtensions
    {
        /// <summary>
        /// The element's type (wall type, family symbol, ...); null when the element has none.
        /// </summary>
        public static Element GetObjectTypeAsElement(this Element e)
        {
            if (e?.Document == null) return null;
            ElementId typeId = e.GetTypeId();
            if (typeId == null || typeId == ElementId.InvalidElementId) return null;
            return e.Document.GetElement(typeId);
        }

        /// <summary>
        /// The phase the element was created in; the document's last phase when the element has
        /// none; null without a document.
        /// </summary>
        public static Phase GetPhase(this Element e)
        {
            if (e?.Document == null) return null;
            if (e.Document.GetElement(e.CreatedPhaseId) is Phase phase) return phase;
            PhaseArray phases = e.Document.Phases;
            return phases != null && phases.Size > 0 ? phases.get_Item(phases.Size - 1) : null;
        }
    }
}
