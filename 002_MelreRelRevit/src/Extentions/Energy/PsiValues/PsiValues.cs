/*
 * The data model that LoadPsiValuesList fills. PsiValues.Groups maps group numbers to groups, each
 * group maps subgroup numbers to subgroups, and PsiValueRow and PsiValueColumn act as dictionary
 * keys compared only by Title. CollectParameterNames sets each group's active Parameter from a
 * list of energy categories and returns the distinct names. SortGroups then reorders Groups by
 * parameter kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    public class PsiValueColumn
    {
        public string Title;

        public PsiValueColumn(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// Title must be non-null whenever the column is used as a dictionary key, because the hash
        /// comes from Title.GetHashCode().
        /// </summary>
        public override int GetHashCode()
        {
            return this.Title.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj != null && obj is PsiValueColumn )
            {
                var item = obj as PsiValueColumn;
                return this.Title == item.Title;
            }
            return false;
        }
    }

    public class PsiValueGroup
    {
        public string Nr;
        public string Title;

        public string Parameter;

        /// <summary>
        /// Maps each parameter name to the EnergyGroups text from the line that first added it.
        /// </summary>
        public Dictionary<string, string> Parameters;

        public Dictionary<string, PsiValueSubGroup> SubGroups = new Dictionary<string, PsiValueSubGroup>();

        /// <summary>
        /// Lets the subgroups be passed straight to MyImageItemBrowser; list order follows the
        /// SubGroups dictionary.
        /// </summary>
        public List<IMyImageItem> SubGroupsToListOfMyImageItems()
        {
            List<IMyImageItem> list = new List<IMyImageItem>();

            foreach (var i in this.SubGroups.Values)
            {
                list.Add(i);
            }

            return list;
        }
    }

    /// <summary>
    /// Identity is Title only: two rows with the same U1 but different D1 are the same key.
    /// </summary>
    public class PsiValueRow
    {
        public string Title;
        public decimal D1;

        public PsiValueRow(string title, decimal d1)
        {
            Title = title;
            D1 = d1;
        }

        public override int GetHashCode()
        {
            return this.Title.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj != null && obj is PsiValueRow)
            {
                var item = obj as PsiValueRow;
                return this.Title == item.Title;
            }
            return false;
        }
    }

    public class PsiValues
    {
        public System.Collections.Generic.Dictionary<string, PsiValueGroup> Groups = new Dictionary<string, PsiValueGroup>();

        /// <summary>
        /// For each group, tries the categories in list order and takes the first one whose
        /// DisplayIndex equals a Parameters value exactly. That match rewrites group.Parameter.
        /// Example: the value "1;3" matches only the index "1;3", not "1". Groups with no match
        /// keep their Parameter and add nothing. Each name appears once in the result.
        /// </summary>
        public List<string> CollectParameterNames(List<TextWithFilter> energyCategories)
        {
            var energyCategoriesDisplayindex = energyCategories.Select(item => item.DisplayIndex).ToList();
            List<string> result = new List<string>();
            foreach (var group in Groups.Values)
            {
                bool loaded = false;

                foreach (var energyCat in energyCategoriesDisplayindex)
                {
                    foreach (var parameter in group.Parameters)
                    {
                        if (energyCat == parameter.Value)
                        {
                            group.Parameter = parameter.Key;
                            loaded = true;
                            break;
                        }
                    }
                    if (loaded == true)
                        break;
                }


                if (loaded == true)
                {
                    if (result.Contains(group.Parameter) == false)
                    {
                        result.Add(group.Parameter);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Known parameters get the prefixes 1 to 5 and all others get 9, so the kind decides the
        /// order before Nr does. Nr then compares as a string: "3-10" sorts before "3-2". Groups is
        /// then refilled in this sorted order.
        /// </summary>
        public void SortGroups()
        {
            System.Collections.Generic.SortedDictionary<string, PsiValueGroup> list = new SortedDictionary<string, PsiValueGroup>();

            foreach (var value in Groups.Values)
            {
                string key = "";
                if (value.Parameter == Common.EnergyParametersConstantsBE.Psi_c_ParameterName)
                {
                    key = "1-" + value.Nr;
                }
                else if (value.Parameter == Common.EnergyParametersConstantsBE.Psi_s_ParameterName)
                {
                    key = "2-" + value.Nr;
                }
                else if (value.Parameter == Common.EnergyParametersConstantsBE.Psi_ParameterName)
                {
                    key = "3-" + value.Nr;
                }
                else if (value.Parameter == Common.EnergyParametersConstantsBE.Psi_gf_ParameterName)
                {
                    key = "4-" + value.Nr;
                }
                else if (value.Parameter == Common.EnergyParametersConstantsBE.Psi_b_ParameterName)
                {
                    key = "5-" + value.Nr;
                }
                else
                {
                    key = "9-" + value.Nr;
                }

                // Nr is unique because Groups is keyed by it, so no sort key can collide.
                list[key] = value;
            }

            Groups.Clear();
            foreach (var value in list.Values)
            {
                Groups[value.Nr] = value;
            }
        }
    }
}
