/*
 * Reads preset filter groups from an XML file in a library folder and flattens each top-level
 * group and its direct children into one list, giving them display indices such as "2" and "2.1".
 * It also picks groups out of a list by the bits of an integer flag. A group's identity is its Id
 * alone.
 */
using MelreRel.Revit.Extentions;
using MelreRel.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace MelreRel.Revit.Extentions.Energy
{
    public class TextWithFilter
    {
        private List<TextWithFilter> _children;
        private string _text;
        private int _id;
        private string _displayIndex;
        /// <summary>
        /// Starts as true, so an item whose XML leaves this value out still reads as true after
        /// deserialization.
        /// </summary>
        private bool _isElmentsBased = true;
        private List<BuildingEnergy.Normatives.EnergyParameter> _userControledParameters = new List<BuildingEnergy.Normatives.EnergyParameter>();

        [XmlAttribute("id")]
        public int Id { get => _id; set => _id = value; }
        /// <summary>
        /// Not serialized; Init works it out again after every load.
        /// </summary>
        [XmlIgnore]
        public string DisplayIndex { get => _displayIndex; set => _displayIndex = value; }
        public string Text { get => _text; set => _text = value; }
        public bool IsElmentsBased { get => _isElmentsBased; set => _isElmentsBased = value; }
        public List<BuildingEnergy.Normatives.EnergyParameter> UserControledParameters { get => _userControledParameters; set => _userControledParameters = value; }
        public List<TextWithFilter> Children { get => _children; set => _children = value; }

        public TextWithFilter() { }

        /// <summary>
        /// Two instances are equal whenever their Ids match, even if text, children or parameters
        /// differ; GetHashCode also uses only Id, so hashed collections stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            TextWithFilter other = obj as TextWithFilter;
            return other != null && other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// Liaučių ir užpildų skaičiavimo metu yra naudojamos išankstinės grupės, šios grupės apibrėžiamos naudojant bitų flag. 
        /// </summary>
        public static List<TextWithFilter> GetElementEnergyCalculationGroups(List<TextWithFilter> energyCats, int groupFlag)
        {
            List<TextWithFilter> exportedCategories = new List<TextWithFilter>();
            // Bit k, counting from zero at the lowest bit, selects the group whose Id is k+1. For
            // example, groupFlag 5 (binary 101) sets bitNum 1 and 3, so groups 1 and 3 come back
            // in ascending Id order. A zero or negative flag skips the loop and gives an empty
            // list.
            for (int bitNum = 0; groupFlag > 0; groupFlag >>= 1)
            {
                bitNum += 1;
                int bitFlagGroup = groupFlag & 1;
                if (bitFlagGroup > 0)
                {
                    // SingleOrDefault throws if two groups share this Id, and a set bit with no
                    // matching Id is skipped silently.
                    var group = energyCats.SingleOrDefault(cat => cat.Id == bitNum);
                    if (group != null)
                    {
                        exportedCategories.Add(group);
                    }
                }
            }
            return exportedCategories;
        }

        public static List<TextWithFilter> Init(string LibraryLocation)
        {
            try
            {
                var xmlPresetFilterFile = Path.Combine(LibraryLocation, "FormEnergyAnalysis_PresetFilters.xml");
                var deserializedFile = SerializationUtils.Serializer.DeserializeXml(typeof(List<TextWithFilter>), xmlPresetFilterFile, false, false);
                var list = deserializedFile as List<TextWithFilter>;
                // Each child is added right after its parent, giving an order like 1, 1.1, 1.2, 2.
                // Children also stay in their parent's Children list.
                var updatedList = new List<TextWithFilter>();
                //Iteracija per pagrindines grupes, papildau jas numerių tvarka: 1, 2, 3
                for (int i = 0; i <= list.Count - 1; i++)
                {
                    //Nustatau pagrindinės grupės numerį
                    var itemParent = list[i];
                    itemParent.DisplayIndex = (i + 1).ToString();
                    updatedList.Add(itemParent);

                    //Iteruoju pagrindinės kategorijos vaikams, papildau jų indeksus taikiu tvarka: 1.1 1.2 1.3
                    if (itemParent.Children != null)
                    {
                        for (int j = 0; j <= itemParent.Children.Count - 1; j++)
                        {
                            var item = itemParent.Children[j];
                            // Only one level is handled, so grandchildren get no DisplayIndex and
                            // are not added to the result.
                            item.DisplayIndex = $"{itemParent.DisplayIndex}.{j + 1}";
                            updatedList.Add(item);
                        }
                    }
                }
                return updatedList;
            }
            catch (Exception ex)
            {
                Ac.Gui.Forms.ExceptionHandler.Show(ex);
            }
            // Any failure, including a missing file or a null list, is shown to the user and gives
            // null rather than an exception, so callers must check for null.
            return null;
        }
    }
}
