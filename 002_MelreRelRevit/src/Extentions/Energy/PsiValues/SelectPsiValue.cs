/*
 * Lets the user pick psi values for a list of Revit elements in a dialog and writes the choice
 * back as element parameters. Run loads translations and the psi library and picks the groups that
 * fit the category and column. It then reads the starting wall type and thickness from the first
 * element, or from its host for windows and doors. ConfigurePsiValues shows the dialog with wall
 * types from GetWallTypes. UpdateElements writes the same result to every element.
 */
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Energy.PsiValues;

using Ac.Mui;
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using MelreRel.Utilities.ResourcesUtils;
using MelreRel.Revit.UnitUtilities;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.ElementUtils;
using MelreRel.Utilities.Extensions;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    public class SelectPsiValue
    {
        /// <summary>
        /// Returns false on an empty list, a failed load, a cancelled dialog or any exception,
        /// which the catch below swallows without a message. Only the first element decides the
        /// starting wall type and thickness.
        /// </summary>
        public static bool Run(List<Element> elements, Document document, string LibraryLocation, long categoryId, string columnName)
        {
            try
            {
                // This is checked before elements[0] is read below.
                if (elements.Count == 0)
                    return false;

                // Both loads report failure as null, and Run stops there.
                var energyTextTranslations = TextWithFilter.Init(LibraryLocation);
                if (energyTextTranslations == null)
                    return false;

                var psiValues = LoadPsiValuesList.Load(energyTextTranslations, LibraryLocation);
                if (psiValues == null)
                    return false;

                #region Nustatoma:
                // Elementas
                var element = elements[0];

                // Energinio skaiciavimo grupe

                List<TextWithFilter> groupsToFilter = null;
                // Category and column choose the group filter. For walls, Ψ, Ψ_s and Ψ_c give one
                // filter, and Ψ_b and Ψ_gf give another. Windows and doors get one filter whatever
                // the column. The group keys below repeat these branches, so a change here needs
                // the same change there.
                if (categoryId == (long)BuiltInCategory.OST_Walls)
                {
                    if (columnName == EnergyParametersConstantsBE.Psi_ParameterName
                     || columnName == EnergyParametersConstantsBE.Psi_s_ParameterName
                     || columnName == EnergyParametersConstantsBE.Psi_c_ParameterName)
                    {
                        groupsToFilter = TextWithFilter.GetElementEnergyCalculationGroups(energyTextTranslations, 1441792);
                    }

                    else if (columnName == EnergyParametersConstantsBE.Psi_b_ParameterName
                          || columnName == EnergyParametersConstantsBE.Psi_gf_ParameterName)
                    {
                        groupsToFilter = TextWithFilter.GetElementEnergyCalculationGroups(energyTextTranslations, 589824);
                    }
                }

                else if (categoryId == (long)BuiltInCategory.OST_Windows
                      || categoryId == (long)BuiltInCategory.OST_Doors)
                {
                    groupsToFilter = TextWithFilter.GetElementEnergyCalculationGroups(energyTextTranslations, 8192);
                }


                // A null or an empty list both end here with message011.
                if (groupsToFilter == null || groupsToFilter.Count == 0)
                {
                    MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("message011"), MessageBoxIcon.Warning);
                    return false;
                }

                // Duomenu bazes parametru sarasas
                List<string> parameterNames = psiValues.CollectParameterNames(groupsToFilter);

                #endregion

                // Nustatomi reikalingi psiValues duomenys [su darbo klase]:
                var pValues4Work = new PsiValues();
                // Holds only the groups copied by key from the loaded library. A key missing
                // there, such as "3a", makes the indexer throw KeyNotFoundException, and the outer
                // catch turns that into false.
                pValues4Work.Groups = new Dictionary<string, PsiValueGroup>();


                if (categoryId == (long)BuiltInCategory.OST_Walls)
                {
                    if (columnName == EnergyParametersConstantsBE.Psi_ParameterName
                     || columnName == EnergyParametersConstantsBE.Psi_s_ParameterName
                     || columnName == EnergyParametersConstantsBE.Psi_c_ParameterName)
                    {
                        // Wall columns Ψ, Ψ_s and Ψ_c use groups 1, 3a, 3b and 4.
                        pValues4Work.Groups.Add("1", psiValues.Groups["1"]);
                        pValues4Work.Groups.Add("3a", psiValues.Groups["3a"]);
                        pValues4Work.Groups.Add("3b", psiValues.Groups["3b"]);
                        pValues4Work.Groups.Add("4", psiValues.Groups["4"]);
                    }
                    else if (columnName == EnergyParametersConstantsBE.Psi_b_ParameterName
                          || columnName == EnergyParametersConstantsBE.Psi_gf_ParameterName)
                    {
                        // Ψ_b and Ψ_gf use groups 2 and 4.
                        pValues4Work.Groups.Add("2", psiValues.Groups["2"]);
                        pValues4Work.Groups.Add("4", psiValues.Groups["4"]);
                    }
                }

                else if (categoryId == (long)BuiltInCategory.OST_Windows
                      || categoryId == (long)BuiltInCategory.OST_Doors)
                {
                    // Windows and doors use groups 7 and 8.
                    pValues4Work.Groups.Add("7", psiValues.Groups["7"]);
                    pValues4Work.Groups.Add("8", psiValues.Groups["8"]);
                }

                if (pValues4Work.Groups.Count == 0)
                {
                    MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("message012"), MessageBoxIcon.Warning);
                    return false;
                }


                pValues4Work.SortGroups();

                // It is passed by ref, so LoadImages may replace the object.
                LoadPsiValuesList.LoadImages(ref pValues4Work, LibraryLocation);

                // Nustatoma reiksme
                int wallTypeId = 1;
                // These are the starting values, wall type 1 and zero thickness, kept when nothing
                // is read.
                decimal insulationThickness = 0.00M;

                // Set true only for a window or door with a host, so the dialog gets values taken
                // from the hosting element.
                bool lockedWallTypeAndInsulationThickness = false;

                // The first element's own category decides where the values come from; it can
                // differ from the categoryId argument.
                long elementCategoryId = MelreRel.Utilities.Extensions.ElementIdExtensions.IntOrLong(element.Category.Id);

                if (elementCategoryId == (long)BuiltInCategory.OST_Windows
                 || elementCategoryId == (long)BuiltInCategory.OST_Doors)
                {
                    // The cast gives null for anything that is not a FamilyInstance, so reading
                    // Host throws and the outer catch returns false. With no host, the defaults
                    // stay and nothing is locked.
                    var host = (element as FamilyInstance).Host;
                    if (host != null)
                    {
                        // A missing Wall_Type gives -1, which ConfigurePsiValues does not find as
                        // a key, so it starts from type 1.
                        wallTypeId = ParameterUtilsAc.GetParameterValueAsInteger(host, EnergyParametersConstantsBE.Wall_Type_ParameterName, -1);
                        // The thickness is converted with DUT_METERS_FromApi. UpdateElements
                        // writes it back with DUT_METERS_ToApi, so the two must stay paired.
                        insulationThickness = Convert.ToDecimal(ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(host, EnergyParametersConstantsBE.Insulation_Thickness_ParameterName).DUT_METERS_FromApi());
                        lockedWallTypeAndInsulationThickness = true;
                    }
                }
                else
                {
                    // Other categories read both values from the element itself and leave them
                    // unlocked.
                    wallTypeId = ParameterUtilsAc.GetParameterValueAsInteger(element, EnergyParametersConstantsBE.Wall_Type_ParameterName, -1);
                    insulationThickness = Convert.ToDecimal(ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.Insulation_Thickness_ParameterName).DUT_METERS_FromApi());
                }

                // Reikalingi duomenys:
                // pasirinkimo formai
                // 1. pValues
                // 2. Pasirinktas WallId
                // 3. Irengimo storis

                var psiValues2UpdateElements = ConfigurePsiValues(pValues4Work, ref wallTypeId, ref insulationThickness, lockedWallTypeAndInsulationThickness, LibraryLocation);
                // Null means the dialog was not closed with OK.
                if (psiValues2UpdateElements == null)
                    return false;

                // Atnaujinami elementai
                UpdateElements(elements, psiValues2UpdateElements, wallTypeId, insulationThickness, parameterNames);

                return true;
            }
            catch (Exception)
            {
            }
            // Reached only after an exception.
            return false;
        }

        /// <summary>
        /// Writes the same result to each element. Every parameter name from the filtered groups
        /// first gets zero, so any name not selected is cleared. Each selection then overwrites its
        /// group's parameter, and the later of two selections with the same parameter wins. The
        /// wall type and thickness are written too, on windows and doors as well.
        /// </summary>
        static void UpdateElements(List<Element> elements, List<FormSelectPsiValue.PsiValueSelection> selections, int wallTypeId, decimal insulationThickness, List<string> parameterNames)
        {
            foreach (var element in elements)
            {
                var values = new Dictionary<string, object>();

                foreach (var parName in parameterNames)
                    values[parName] = decimal.Zero;

                // Tarpinis nuliu reiksmiu kaupimas
                var psi_cValues = new Dictionary<string, decimal>();

                foreach (var selection in selections)
                {
                    // Ψ_c values are gathered per group Nr instead of overwriting each other, so
                    // they can be combined below.
                    if (selection.Group.Parameter == EnergyParametersConstantsBE.Psi_c_ParameterName)
                        psi_cValues[selection.Group.Nr] = selection.Value;
                    else
                        values[selection.Group.Parameter] = selection.Value;
                }

                // A single Ψ_c value is written as it is. Two values are averaged: 0.10 and 0.20
                // give 0.30 / 2 = 0.15.
                if (psi_cValues.Count == 1)
                    values[EnergyParametersConstantsBE.Psi_c_ParameterName] = psi_cValues.Values.First();
                else if (psi_cValues.Count == 2)
                {
                    decimal sum = 0.00M;
                    foreach (var item in psi_cValues)
                        sum += item.Value;

                    var averageValue = sum / 2;

                    values[EnergyParametersConstantsBE.Psi_c_ParameterName] = averageValue;
                }

                values[EnergyParametersConstantsBE.Wall_Type_ParameterName] = wallTypeId;
                // The thickness goes back through double and DUT_METERS_ToApi, the reverse of the
                // read in Run.
                values[EnergyParametersConstantsBE.Insulation_Thickness_ParameterName] = ((double)insulationThickness).DUT_METERS_ToApi();

                ParameterUtilsAc.SetParameterValues(element, values);
            }
        }

        /// <summary>
        /// Builds one selection per group in Groups.Values order and shows the dialog modally. On
        /// OK it returns the dialog's selections and updates wallTypeId and insulationThickness
        /// through ref. Otherwise it returns null and leaves both unchanged.
        /// </summary>
        static List<FormSelectPsiValue.PsiValueSelection> ConfigurePsiValues(PsiValues psiValues, ref int wallTypeId, ref decimal insulationThickness, bool lockedWallTypeAndInsulationThickness, string LibraryLocation)
        {
            var selections = new List<FormSelectPsiValue.PsiValueSelection>();
            foreach (var group in psiValues.Groups.Values)
            {
                selections.Add(new FormSelectPsiValue.PsiValueSelection(group));
            }

            var wallTypes = GetWallTypes(LibraryLocation);

            // Key 1 always exists because GetWallTypes fills keys 1 to 4, so an id outside that
            // range, such as -1, falls back to type 1.
            var wallType = wallTypes[1];
            if (wallTypes.ContainsKey(wallTypeId))
                wallType = wallTypes[wallTypeId];

            var formSelectPsiValue = new FormSelectPsiValue(wallTypes, wallType, insulationThickness, selections, lockedWallTypeAndInsulationThickness);
            formSelectPsiValue.ShowDialog();
            if (formSelectPsiValue.DialogResult == DialogResult.OK)
            {
                selections = formSelectPsiValue.GetPsiValueGroups();
                wallType = formSelectPsiValue.WallType;
                wallTypeId = wallType.Id;
                insulationThickness = formSelectPsiValue.InsulationThickness;
            }
            else
            {
                selections = null;
            }
            // Dispose comes only after every result has been read from the form.
            formSelectPsiValue.Dispose();
            return selections;
        }

        /// <summary>
        /// Returns four wall types keyed 1 to 4, each visible and using its number as key and text.
        /// Images come from EnergyPsiValuesImages.resx in the library folder and can be null.
        /// </summary>
        static Dictionary<int, PsiValueWallType> GetWallTypes(string LibraryLocation)
        {
            var wallTypes = new Dictionary<int, PsiValueWallType>();

            var resources = ResourceFileUtils.GetResources(Path.Combine(LibraryLocation, "EnergyPsiValuesImages.resx"));

            for (int i = 1; i <= 4; i++)
            {
                var wallType = new PsiValueWallType();
                wallType.Id = i;
                wallType.ListItemKey = i.ToString();

                try
                {
                    var key = "energy_wall_type_" + i.ToString();
                    // A missing key leaves value null, and a non-Bitmap value gives null from the
                    // cast. If resources is null, the call throws and the catch leaves the image
                    // unset.
                    resources.TryGetValue(key, out object value);
                    var image = value as Bitmap;
                    wallType.ListItemLargeImage = image;

                }
                catch (Exception) { }

                wallType.ListItemText = i.ToString();
                wallType.ListItemVisible = true;

                wallTypes[wallType.Id] = wallType;
            }

            // The ?. skips the clear when resources is null.
            resources?.Clear();
            resources = null;

            return wallTypes;
        }
    }
}
