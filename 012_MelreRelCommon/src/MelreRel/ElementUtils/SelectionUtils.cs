using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace MelreRel.ElementUtils
{
    /// <summary>
    /// Reads and changes the selection of the active document, and lets the user pick an element.
    /// </summary>
    public static class SelectionUtils
    {
        /// <summary>
        /// The distinct categories of the selected elements; empty when nothing is selected.
        /// </summary>
        public static List<Category> GetSelectedCategories(UIDocument uiDoc)
        {
            List<Category> categories = new List<Category>();
            foreach (Element element in GetSelectionElements(uiDoc))
            {
                if (element.Category != null && !categories.Any(c => c.Id == element.Category.Id))
                    categories.Add(element.Category);
            }
            return categories;
        }

        /// <summary>
        /// Empties the selection.
        /// </summary>
        public static void ClearSelection(UIDocument uiDoc)
        {
            uiDoc.Selection.SetElementIds(new List<ElementId>());
        }

        /// <summary>
        /// Selects every element (not type) of the category; with replaceSelection the current
        /// selection is dropped first, otherwise the elements are added to it.
        /// </summary>
        public static void SelectElementsByCategory(UIDocument uiDoc, Category category, bool replaceSelection)
        {
            if (category == null) return;
            IEnumerable<Element> elements = new FilteredElementCollector(uiDoc.Document)
                .WhereElementIsNotElementType()
                .Where(e => e.Category != null && e.Category.Id == category.Id);
            SelectElements(uiDoc, elements, replaceSelection);
        }

        /// <summary>
        /// Selects the elements; with replaceSelection the current selection is dropped first,
        /// otherwise the elements are added to it.
        /// </summary>
        public static void SelectElements(UIDocument uiDoc, IEnumerable<Element> elements, bool replaceSelection = false)
        {
            List<ElementId> ids = replaceSelection ? new List<ElementId>() : uiDoc.Selection.GetElementIds().ToList();
            if (elements != null)
            {
                foreach (Element element in elements)
                {
                    if (element != null && !ids.Contains(element.Id)) ids.Add(element.Id);
                }
            }
            uiDoc.Selection.SetElementIds(ids);
        }

        /// <summary>
        /// Lets the user pick one element and leaves it as the only selected element. A cancelled
        /// pick leaves the selection as it was and returns null.
        /// </summary>
        public static Element PickOne(UIDocument uiDoc)
        {
            Reference reference;
            try
            {
                reference = uiDoc.Selection.PickObject(ObjectType.Element);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }

            Element element = uiDoc.Document.GetElement(reference.ElementId);
            if (element != null) uiDoc.Selection.SetElementIds(new List<ElementId> { element.Id });
            return element;
        }

        /// <summary>
        /// The selected elements that exist in the document; empty when nothing is selected.
        /// </summary>
        public static List<Element> GetSelectionElements(UIDocument uiDoc)
        {
            return uiDoc.Selection.GetElementIds()
                .Select(id => uiDoc.Document.GetElement(id))
                .Where(e => e != null)
                .ToList();
        }

        /// <summary>
        /// Replaces the selection with the elements of these ids that exist in the document and
        /// shows them in the view.
        /// </summary>
        public static void SelectInRevit(UIDocument uiDoc, List<int> ids)
        {
            List<ElementId> elementIds = (ids ?? new List<int>())
                .Select(id => new ElementId(id))
                .Where(id => uiDoc.Document.GetElement(id) != null)
                .ToList();
            uiDoc.Selection.SetElementIds(elementIds);
            if (elementIds.Count > 0) uiDoc.ShowElements(elementIds);
        }
    }
}
