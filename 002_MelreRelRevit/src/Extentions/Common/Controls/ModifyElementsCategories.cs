using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Lets the user choose element categories: the model categories that have elements in the
    /// container's documents, limited to CategoryIds when it is set.
    /// </summary>
    public class ModifyElementsCategories
    {
        private readonly DocumentContainer _container;

        public ModifyElementsCategories(DocumentContainer container)
        {
            _container = container;
        }

        /// <summary>True: several categories may be chosen. False: exactly one.</summary>
        public bool MultiSelect { get; set; }

        /// <summary>The categories offered (BuiltInCategory values); null offers every category.</summary>
        public HashSet<long> CategoryIds { get; set; }

        /// <summary>The categories chosen by the last PromptSelectCategory; never null.</summary>
        public List<Category> SelectedCategories { get; private set; } = new List<Category>();

        /// <summary>The categories the dialog offers, sorted by name.</summary>
        public List<Category> GetCategories()
        {
            List<Category> categories = new List<Category>();
            foreach (Document document in _container.Documents)
            {
                foreach (Element element in new FilteredElementCollector(document).WhereElementIsNotElementType())
                {
                    Category category = element.Category;
                    if (category == null || category.CategoryType != CategoryType.Model || categories.Contains(category))
                        continue;
                    if (CategoryIds != null && !CategoryIds.Contains(category.Id.Value))
                        continue;
                    categories.Add(category);
                }
            }
            return categories.OrderBy(c => c.Name).ToList();
        }

        /// <summary>
        /// Shows the category list. True when the user confirmed with OK; SelectedCategories then
        /// holds the chosen categories (possibly none).
        /// </summary>
        public bool PromptSelectCategory()
        {
            SelectedCategories = new List<Category>();
            using (FormModifyElementsCategories form = new FormModifyElementsCategories(GetCategories(), MultiSelect))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                SelectedCategories = form.SelectedCategories;
                return true;
            }
        }
    }
}
