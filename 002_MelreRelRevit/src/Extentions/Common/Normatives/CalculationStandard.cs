using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.ElementUtils;
using MelreRel.Revit.BuildingEnergy;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;

namespace MelreRel.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// The calculation standards of the library: LIB/CalculationStandards/&lt;standard&gt;/. The
    /// project's standard is the folder name stored in the Project Information text parameter
    /// CalculationStandard_ParameterName; its first word (STR, DIN or ISO) selects the temperature
    /// method of the calculation.
    /// </summary>
    public static class CalculationStandard
    {
        public static string CalculationStandard_ParameterName = "Calculation Standard";

        /// <summary>Name of the standards folder in the library.</summary>
        public static string NormativeLibraryFolderName = "CalculationStandards";

        /// <summary>The standards folder of the library; null when the library or the folder is missing.</summary>
        public static string GetNormativeLibraryPath(string libraryLocation)
        {
            if (string.IsNullOrEmpty(libraryLocation)) return null;
            string path = Path.Combine(libraryLocation, NormativeLibraryFolderName);
            return System.IO.Directory.Exists(path) ? path : null;
        }

        /// <summary>
        /// The project's standard: its folder name (directoryNameOnly, to combine with libraryPath)
        /// or full path. Null when no standard is set or, with mustExist, its folder is not in the
        /// library; showMessage then tells the user (message009).
        /// </summary>
        public static string GetDirectory(Document doc, string libraryPath, bool mustExist, bool showMessage, bool directoryNameOnly = true)
        {
            string name = ParameterUtilsAc.GetParameterValueString(doc.ProjectInformation, CalculationStandard_ParameterName);
            if (string.IsNullOrEmpty(name) || libraryPath == null || (mustExist && !System.IO.Directory.Exists(Path.Combine(libraryPath, name))))
            {
                if (showMessage) UtilitiesBE.ShowMessage("message009");
                return null;
            }
            return directoryNameOnly ? name : Path.Combine(libraryPath, name);
        }

        /// <summary>
        /// Lets the user pick one of the library's standards and stores it in the project
        /// information (the parameter is created when missing). True on OK. Needs an open transaction.
        /// </summary>
        public static bool SetDirectory(Document doc, string libraryPath)
        {
            string[] standards = System.IO.Directory.GetDirectories(libraryPath).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            string current = ParameterUtilsAc.GetParameterValueString(doc.ProjectInformation, CalculationStandard_ParameterName);

            using (FormCalculationStandard form = new FormCalculationStandard(standards, current))
            {
                if (form.ShowDialog() != DialogResult.OK || form.SelectedStandard == null) return false;

                if (ParameterUtilsAc.GetParameter(doc.ProjectInformation, CalculationStandard_ParameterName) == null)
                    ParameterDefinitions.CreateParameterSpecial(doc, "BuildingEnergy", BuiltInCategory.OST_ProjectInformation,
                        CalculationStandard_ParameterName, SpecTypeId.String.Text, GroupTypeId.IdentityData, "", false);

                return ParameterUtilsAc.SetParameterValue(doc.ProjectInformation, CalculationStandard_ParameterName, form.SelectedStandard);
            }
        }
    }
}
