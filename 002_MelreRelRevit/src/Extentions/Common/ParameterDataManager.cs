using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.Revit.BuildingEnergy;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Utilities.Extensions;

namespace MelreRel.Revit.Extentions.Common
{
    /// <summary>
    /// The parameter descriptions shipped with the add-in: the Comments of the definitions in
    /// TransmitionBuiltInParameters.xml of the project's calculation standard (or, when none is
    /// chosen, of the first standard of the library).
    /// </summary>
    public class ParameterDataManager
    {
        private List<ParameterDefinition> _definitions = new List<ParameterDefinition>();

        /// <summary>Loads the descriptions, of the given categories only when categories is set; empty when the library is missing.</summary>
        public static ParameterDataManager Init(UIApplication uiApp, List<Category> categories = null)
        {
            ParameterDataManager manager = new ParameterDataManager();
            try
            {
                Document doc = uiApp.ActiveUIDocument.Document;
                string root = CalculationStandard.GetNormativeLibraryPath(LibraryUtilities.GetLibraryLocation(doc.DisplayUnitSystem,
                    LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation), true));
                if (root == null) return manager;

                string directory = CalculationStandard.GetDirectory(doc, root, true, false, false)
                                   ?? System.IO.Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal)
                                       .FirstOrDefault(d => File.Exists(Path.Combine(d, "TransmitionBuiltInParameters.xml")));
                if (directory == null) return manager;

                ParameterDefinitions definitions = ParameterDefinitions.DeserializeXml(uiApp, directory, "TransmitionBuiltInParameters.xml", "TransmitionBuiltInParameters.txt");
                if (definitions == null) return manager;

                manager._definitions = categories == null
                    ? definitions.Parameters
                    : definitions.Parameters.Where(d => d.Categories.Any(c => categories.Any(category => ElementIdExtensions.IntOrLong(category.Id) == c.Id))).ToList();
            }
            catch (Exception)
            {
            }
            return manager;
        }

        /// <summary>
        /// The description of the parameter, preferring the definition bound to the category
        /// (a BuiltInCategory member name, e.g. OST_Walls); "" when the parameter is unknown.
        /// </summary>
        public string GetToolTip(string parameterName, string builtInCategoryName)
        {
            List<ParameterDefinition> named = _definitions.Where(d => d.Name == parameterName).ToList();
            ParameterDefinition definition = named.FirstOrDefault(d => d.Categories.Any(c => c.Name == builtInCategoryName)) ?? named.FirstOrDefault();
            return definition?.Comments ?? "";
        }
    }
}
