/*
 * Reads the psi-value table from EnergyPsiValues.txt in the library folder and builds a PsiValues
 * tree of groups, subgroups and value tables. Load must run first. FilterByEnergyCats and
 * LoadImages then work in place on the object it returns. Load links each subgroup to the
 * TextWithFilter categories named in its EnergyGroups cell. FilterByEnergyCats uses those links to
 * drop groups and subgroups that match none of an element's categories. LoadImages gives each
 * remaining subgroup a list key, a text and an image from a resource file in the same folder.
 */
using MelreRel.Revit.Extentions.Common;
using MelreRel.Utilities;
using MelreRel.Utilities.ResourcesUtils;
using MelreRel.Revit.Extentions.Utilities;
using Ac.Mui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    public class LoadPsiValuesList
    {
        /// <summary>
        /// Each line of the file holds one psi value. Lines with the same GroupNr merge into one
        /// group, and lines with the same SubGroupNr inside that group merge into one subgroup.
        /// Returns null after showing a warning when the file gives no lines, so callers must check
        /// for null.
        /// </summary>
        public static PsiValues Load(List<TextWithFilter> energyCats, string LibraryLocation)
        {
            string fileName = "EnergyPsiValues.txt";

            // These names are the columns asked of MyCSV.ReadFile. GetValue later looks up each
            // line by the same names, so a renamed column here must also be renamed there.
            List<string> parameterList = new List<string>();
            parameterList.Add("GroupNr");
            parameterList.Add("GroupTitle");
            parameterList.Add("SubGroupNr");
            parameterList.Add("SubGroupType");
            parameterList.Add("Parameter");
            parameterList.Add("EnergyGroups");
            parameterList.Add("d1");
            parameterList.Add("U1");
            parameterList.Add("U2");
            parameterList.Add(EnergyParametersConstantsBE.Psi_ParameterName);

            string fullFileName = Path.Combine(LibraryLocation, fileName);
            var lines = MyCSV.ReadFile(fullFileName, parameterList);

            if (lines == null || lines.Count == 0)
            {
                var msg = Localization.GetString("message010", new string[] { fullFileName });
                MelreRel.Revit.Extentions.Utilities.MessageBoxUtilities.ShowText(msg, MessageBoxIcon.Warning);

                return null;
            }

            PsiValues psiValues = new PsiValues();
            foreach (var line in lines)
            {
                var groupNr = GetValue(line, "GroupNr");
                var groupTitle = GetValue(line, "GroupTitle");

                var parameter = GetValue(line, "Parameter");

                var subGroupNr = GetValue(line, "SubGroupNr");
                var subGroupType = GetValue(line, "SubGroupType");
                var subGroupDescription = GetValue(line, "SubGroupType");

                var energyGroups = GetValue(line, "EnergyGroups");

                var d1 = GetValue(line, "d1");

                var u1 = GetValue(line, "U1");
                var u2 = GetValue(line, "U2");

                var psiValue = GetValue(line, EnergyParametersConstantsBE.Psi_ParameterName);
                // Convert.ToDecimal parses with the current culture. A null string gives 0, and
                // text that is not a number throws a FormatException.
                decimal d1Value = Convert.ToDecimal(d1);

                // Rows and columns are compared by Title only (the U1 and U2 cells), so d1 does
                // not affect which table cell a line writes to.
                PsiValueRow row = new PsiValueRow(u1, d1Value);
                PsiValueColumn column = new PsiValueColumn(u2);

                PsiValueGroup psiValueGroup = null;
                // For an existing group, Title and Parameter stay as set by the group's first
                // line. Only a new parameter name is added to Parameters.
                if (psiValues.Groups.ContainsKey(groupNr) == true)
                {
                    psiValueGroup = psiValues.Groups[groupNr];

                    if (psiValues.Groups[groupNr].Parameters.ContainsKey(parameter) == false)
                    {
                        psiValues.Groups[groupNr].Parameters.Add(parameter, energyGroups);
                    }
                }
                else
                {
                    psiValueGroup = new PsiValueGroup();
                    psiValueGroup.Nr = groupNr;
                    psiValueGroup.Title = groupTitle;
                    psiValueGroup.Parameters = new Dictionary<string, string>();
                    psiValueGroup.Parameters.Add(parameter, energyGroups);
                    psiValueGroup.Parameter = parameter;

                    psiValues.Groups[groupNr] = psiValueGroup;
                }


                PsiValueSubGroup subGroup = null;
                if (psiValueGroup.SubGroups.ContainsKey(subGroupNr) == true)
                {
                    subGroup = psiValueGroup.SubGroups[subGroupNr];
                }
                else
                {
                    // The first line of a subgroup fixes its kind for good. If GetValue returned
                    // null for U2, it becomes a one-key table over U1; otherwise it becomes a
                    // U1-by-U2 table.
                    if (column.Title == null)
                    {
                        subGroup = new PsiValueSubGroupU1();
                    }
                    else
                    {
                        subGroup = new PsiValueSubGroupU1U2();
                    }

                    subGroup.Nr = subGroupNr;

                    // SubGroupType must be an integer string. A null value gives 0, and any other
                    // non-number throws.
                    subGroup.WallTypeId = Convert.ToInt32(subGroupType);
                    subGroup.EnergyGroups = energyGroups;

                    // EnergyGroups must be non-null here. Example: "1; 3,5" splits into "1", " 3",
                    // "5", which trim to "1", "3", "5". Each one is linked to the first category
                    // with that DisplayIndex, and indexes with no match are skipped.
                    var groupIndexes = energyGroups.Split(new string[] { ";", "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string groupIndex in groupIndexes)
                    {
                        var displayIndex = groupIndex.Trim();
                        foreach (var energyCat in energyCats)
                        {
                            if (displayIndex == energyCat.DisplayIndex)
                            {
                                subGroup.EnergyCats.Add(energyCat);
                                break;
                            }
                        }
                    }


                    // psiValues.Groups[groupNr] is the same object as psiValueGroup, which was
                    // stored above.
                    psiValues.Groups[groupNr].SubGroups[subGroupNr] = subGroup;
                }


                // A later line with the same U1 (and the same U2 in the table case) overwrites the
                // earlier value.
                if (subGroup is PsiValueSubGroupU1)
                {
                    (subGroup as PsiValueSubGroupU1).Values[row] = Convert.ToDecimal(psiValue);
                }
                else if (subGroup is PsiValueSubGroupU1U2)
                {
                    var subGroupU1U2 = subGroup as PsiValueSubGroupU1U2;
                    // The inner dictionary for a row is created when the row's first column
                    // arrives.
                    if (subGroupU1U2.Values.ContainsKey(row) == false)
                    {
                        subGroupU1U2.Values[row] = new Dictionary<PsiValueColumn, decimal>();
                    }
                    subGroupU1U2.Values[row][column] = Convert.ToDecimal(psiValue);
                }
            }

            return psiValues;
        }

        /// <summary>
        /// Metoda, ki pridobi vrednost določenega atributa.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="fieldName"></param>
        private static string GetValue(Dictionary<string, object> line, string fieldName)
        {
            // The indexer throws for a column missing from the line; that is caught and null is
            // returned. A present but null cell also yields null through ?..
            try
            {
                return line[fieldName]?.ToString();
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Keeps a subgroup only if its EnergyCats contains at least one of the element's
        /// categories, using TextWithFilter's equality. Matching categories are appended to
        /// FilteredByEnergyCats. Removal is done in a second pass because changing a dictionary
        /// while enumerating its Values throws InvalidOperationException.
        /// </summary>
        public static void FilterByEnergyCats(ref PsiValues psiValues, List<TextWithFilter> elementEnergyCats)
        {
            List<string> removeGroup = new List<string>();
            List<KeyValuePair<string, string>> removeSubGroup = new List<KeyValuePair<string, string>>();

            #region Filter

            foreach (PsiValueGroup valueGroup in psiValues.Groups.Values)
            {
                bool groupLoaded = false;
                foreach (PsiValueSubGroup valueSubGroup in valueGroup.SubGroups.Values)
                {
                    bool subGroupLoaded = false;
                    foreach (var item in elementEnergyCats)
                    {
                        if (valueSubGroup.EnergyCats.Contains(item))
                        {
                            valueSubGroup.FilteredByEnergyCats.Add(item);

                            groupLoaded = true;
                            subGroupLoaded = true;
                        }
                    }

                    if (subGroupLoaded == false)
                    {
                        removeSubGroup.Add(new KeyValuePair<string, string>(valueGroup.Nr, valueSubGroup.Nr));
                    }
                }

                // A group is dropped only when none of its subgroups matched.
                if (groupLoaded == false)
                {
                    removeGroup.Add(valueGroup.Nr);
                }
            }
            #endregion

            #region Cleanup
            foreach (var item in removeGroup)
            {
                if (psiValues.Groups.ContainsKey(item))
                {
                    psiValues.Groups.Remove(item);
                }
            }

            foreach (var item in removeSubGroup)
            {
                // Subgroup entries whose group was already removed above are skipped by this
                // check.
                if (psiValues.Groups.ContainsKey(item.Key) && psiValues.Groups[item.Key].SubGroups.ContainsKey(item.Value))
                {
                    psiValues.Groups[item.Key].SubGroups.Remove(item.Value);
                }
            }
            #endregion
        }

        public static void LoadImages(ref PsiValues psiValues, string LibraryLocation)
        {
            #region Images
            // Load Images
            var images = ResourceFileUtils.GetResources(Path.Combine(LibraryLocation, "EnergyPsiValuesImages.resx"));

            foreach (var group in psiValues.Groups.Values)
            {
                foreach (var subGroup in group.SubGroups.Values)
                {
                    // Any exception for one subgroup, including one from a null resource
                    // dictionary, is swallowed. That subgroup keeps whatever list key, text and
                    // image it had before.
                    try
                    {
                        // Example: group "2" with subgroup "3" looks up "energy_psi_2_3" and gets
                        // list key and text "2.3". A missing resource leaves the image null.
                        string key = "energy_psi_" + group.Nr + "_" + subGroup.Nr;

                        images.TryGetValue(key, out object image);
                        Bitmap bitmap = image as Bitmap;

                        subGroup.ListItemKey = group.Nr + "." + subGroup.Nr;
                        subGroup.ListItemText = group.Nr + "." + subGroup.Nr;
                        subGroup.ListItemLargeImage = bitmap;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Clearing drops only the dictionary's references. Bitmaps already assigned stay held
            // by the subgroups.
            images?.Clear();
            images = null;
            #endregion
        }
    }
}
