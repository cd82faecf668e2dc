using Autodesk.Revit.DB;

namespace MelreRel.Revit.Extentions.Utilities
{
    public class Utilities
    {
        /// <summary>The category's name as the document shows it.</summary>
        public static string GetLabelFor(Document doc, BuiltInCategory category)
        {
            return doc.Settings.Categories.get_Item(category)?.Name ?? LabelUtils.GetLabelFor(category);
        }
    }
}
