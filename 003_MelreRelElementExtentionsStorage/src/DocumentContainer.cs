/*
 * Gathers the documents a command should work on: the active document of the UI application, the
 * documents loaded through its Revit link instances, or both. The list is filled once in the
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelreRel.ElementExtentions
{
    /// <summary>The documents a command works on: the active one and, when asked, the documents it links.</summary>
    public class DocumentContainer
    {
        public DocumentContainer(UIApplication uiApp, bool includeLinkedDocuments, bool includeActiveDocument)
        {
            UiApp = uiApp;
            // A document must be open, since the active UI document is read without a null check.
            Document active = uiApp.ActiveUIDocument.Document;
            if (includeActiveDocument)
                Documents.Add(active);
            if (includeLinkedDocuments)
            {
                // Unloaded links give no document and are dropped. A document already in the list,
                // such as the active one, is not added again.
                Documents.AddRange(new FilteredElementCollector(active).OfClass(typeof(RevitLinkInstance))
                    .Cast<RevitLinkInstance>()
                    .Select(link => link.GetLinkDocument())
                    .Where(document => document != null && !Documents.Contains(document)));
            }
        }

        public UIApplication UiApp { get; }
        public List<Document> Documents { get; } = new List<Document>();
    }
}
