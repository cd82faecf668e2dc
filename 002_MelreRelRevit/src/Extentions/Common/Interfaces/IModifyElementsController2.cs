using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using Group = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.Group;
using ElementFilter = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter;

namespace MelreRel.Revit.Extentions.Common.Interfaces
{
    /// <summary>
    /// A controller of the Modify2 element browser (FormModifyElements2). The form hands its browser to
    /// InitController before it is shown, and asks the other members for its configuration.
    /// </summary>
    public interface IModifyElementsController2
    {
        /// <summary>Called once per shown form, after the rows are loaded and before it opens.</summary>
        void InitController(ref ElementBrowserModify2 elementBrowser);

        /// <summary>
        /// Name of the selected-parameters file for the categories; may let the user choose a
        /// category when none is given. Null stops the browser; message then says why.
        /// </summary>
        string GetCategorySelectedParameterXmlFile(HashSet<ElementId> categories, List<Element> elements, ref string selectedCategoriesName, ref string message, UIApplication uiApp = null, HashSet<long> categoryIds = null);

        /// <summary>Adds the default columns to the filter, each in the given group.</summary>
        void SetDefaultSelectedParameters(Group groupingSelectedParameters, ref ElementFilter elementFilter);

        /// <summary>Gives the default grouping of the filter.</summary>
        void SetDefaultFilterSelected(ElementFilter filter, ref ElementFilterSelected filterSelected);
    }
}
