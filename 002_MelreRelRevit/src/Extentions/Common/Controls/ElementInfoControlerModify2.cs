using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers;
using Group = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.Group;
using ElementFilter = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Configuration of the Modify2 element browser: the library, the names of the
    /// selected-parameters and grouping files, and the default configuration. Derived controllers
    /// override the three virtual members; this one is used as is when a form has no controller.
    /// </summary>
    public class ElementInfoControlerModify2
    {
        public string selectedParametersFileName;
        public string groupingFileName;

        public string LibraryLocation { get; set; }

        public DefaultConfigurationControler DefaultConfiguration { get; set; }

        public ElementInfoControlerModify2()
        {
        }

        /// <summary>
        /// Without categories the user picks one or more (limited to categoryIds when given); false
        /// from the picker gives null. The name is selectedParametersFileName when it is set,
        /// otherwise "spm2_" with the category name (or "_Default" for several) and ".xml".
        /// </summary>
        public virtual string GetCategorySelectedParameterXmlFile(HashSet<ElementId> categories, List<Element> elements, ref string selectedCategoriesName, ref string message, UIApplication uiApp = null, HashSet<long> categoryIds = null)
        {
            List<string> names = new List<string>();
            if (categories.Count == 0)
            {
                ModifyElementsCategories modifyCategoryCommand = new ModifyElementsCategories(new DocumentContainer(uiApp, false, true))
                {
                    MultiSelect = true,
                    CategoryIds = categoryIds
                };
                if (!modifyCategoryCommand.PromptSelectCategory())
                    return null;
                foreach (Category category in modifyCategoryCommand.SelectedCategories)
                {
                    categories.Add(category.Id);
                    names.Add(category.Name);
                }
            }
            else
            {
                names.AddRange(elements.Where(e => e.Category != null && categories.Contains(e.Category.Id)).Select(e => e.Category.Name).Distinct());
            }

            if (categories.Count == 0)
                return null;

            selectedCategoriesName = string.Join(", ", names);
            if (!string.IsNullOrEmpty(selectedParametersFileName))
                return selectedParametersFileName;
            return "spm2_" + (names.Count == 1 ? names[0] : "_Default") + ".xml";
        }

        /// <summary>The default configuration's parameters; none without one.</summary>
        public virtual void SetDefaultSelectedParameters(Group groupingSelectedParameters, ref ElementFilter elementFilter)
        {
            if (DefaultConfiguration != null)
                DefaultConfiguration.SetDefaultSelectedParameters(groupingSelectedParameters, ref elementFilter);
        }

        /// <summary>The default configuration's grouping; none without one.</summary>
        public virtual void SetDefaultFilterSelected(ElementFilter filter, ref ElementFilterSelected filterSelected)
        {
            if (DefaultConfiguration != null)
                DefaultConfiguration.SetDefaultFilterSelected(filter, ref filterSelected);
        }
    }
}
