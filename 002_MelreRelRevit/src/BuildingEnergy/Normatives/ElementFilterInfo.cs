/*
 * Holds a set of optional criteria for choosing Revit elements and tests an element's collected
 * data against them. Each text criterion is a string that counts only when it is non-empty.
 * MatchElement checks the criteria one by one against an ElementInfoCS and stops at the first
 * mismatch, while a non-empty Id criterion decides the result on its own. Two numeric criteria,
 * for the element's category and its host's category, use sentinel values to mean unset. Instances
 * can be built empty or from a DataRow whose column names match property names, and they can be
 * copied and compared value by value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using MelreRel.ElementExtentions;
using MelreRel.Utilities.Extensions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelreRel.Revit.BuildingEnergy.Normatives
{
    public class ElementFilterInfo : ICloneable, IEquatable<ElementFilterInfo>
    {
        /// <summary>
        /// Backing fields for the text criteria; while one is null or empty, MatchElement does not
        /// apply it.
        /// </summary>
        private string _Phase;
        private string _Level;
        private string _Department;
        private string _RoomName;
        private string _Category;
        private string _Family;
        private string _ObjectType;
        private string _RoomNumber;
        private string _SpaceName;
        private string _SpaceNumber;
        private string _ElementId;
        private string _ZoneName;
        private string _Functionality;
        private string _SystemType;
        private string _SystemName;
        private string _LevelSection;
        private string _HostId;
        private string _HostType;
        private string _HostFamily;
        private string _HostMark;
        private string _Mark;
        private string _Document;
        private string _BID_Phase;
        private string _BID_Keynote;
        public string Document
        {
            get
            {
                return _Document;
            }
            set
            {
                _Document = value;
            }
        }

        /// <summary>
        /// int.MinValue marks the host category criterion as unset, and MatchElement then skips it.
        /// </summary>
        public int HostCategoryId { get; set; } = int.MinValue;
        /// <summary>
        /// MatchElement skips this criterion while its numeric value is -1.
        /// </summary>
        public BuiltInCategory CategoryId { get; set; } = BuiltInCategory.INVALID;

        public string Phase
        {
            get => _Phase; set
            {
                _Phase = value;
            }
        }
        public string Level
        {
            get => _Level; set
            {
                _Level = value;
            }
        }
        public string Department
        {
            get => _Department; set
            {
                _Department = value;
            }
        }
        public string RoomName
        {
            get => _RoomName; set
            {
                _RoomName = value;
            }
        }
        public string Category
        {
            get => _Category; set
            {
                _Category = value;
            }
        }
        public string Family
        {
            get => _Family; set
            {
                _Family = value;
            }
        }
        public string Type
        {
            get => _ObjectType; set
            {
                _ObjectType = value;
            }
        }
        public string RoomNumber
        {
            get => _RoomNumber; set
            {
                _RoomNumber = value;
            }
        }
        public string SpaceName
        {
            get => _SpaceName; set
            {
                _SpaceName = value;
            }
        }
        public string SpaceNumber
        {
            get => _SpaceNumber; set
            {
                _SpaceNumber = value;
            }
        }
        public string Functionality
        {
            get => _Functionality; set
            {
                _Functionality = value;
            }
        }
        public string HostType
        {
            get => _HostType; set
            {
                _HostType = value;
            }
        }
        public string HostFamily
        {
            get => _HostFamily; set
            {
                _HostFamily = value;
            }
        }
        public string Mark
        {
            get => _Mark; set
            {
                _Mark = value;
            }
        }
        public string SystemType
        {
            get => _SystemType; set
            {
                _SystemType = value;
            }
        }
        public string SystemName
        {
            get => _SystemName; set
            {
                _SystemName = value;
            }
        }
        public string LevelSection
        {
            get => _LevelSection; set
            {
                _LevelSection = value;
            }
        }
        public string HostID
        {
            get => _HostId; set
            {
                _HostId = value;
            }
        }
        public string HostMark
        {
            get => _HostMark; set
            {
                _HostMark = value;
            }
        }
        /// <summary>
        /// When set, this decides MatchElement alone and every other criterion is ignored.
        /// </summary>
        public string Id
        {
            get => _ElementId; set
            {
                _ElementId = value;
            }
        }
        public string ZoneName
        {
            get => _ZoneName; set
            {
                _ZoneName = value;
            }
        }
        public string BID_Keynote
        {
            get => _BID_Keynote; set
            {
                _BID_Keynote = value;
            }
        }
        public string BID_Phase
        {
            get => _BID_Phase; set
            {
                _BID_Phase = value;
            }
        }
        /// <summary>
        /// Sends the untyped ICloneable.Clone through the typed Clone, so both return the same
        /// copy.
        /// </summary>
        public object IClonable_Clone()
        {
            return this.Clone();
        }

        object? ICloneable.Clone() =>
            IClonable_Clone();

        /// <summary>
        /// Copies every text criterion plus HostCategoryId and CategoryId.
        /// </summary>
        public ElementFilterInfo Clone()
        {
            return new ElementFilterInfo()
            {
                Category = Category,
                Department = Department,
                Type = Type,
                Level = Level,
                Phase = Phase,
                RoomName = RoomName,
                Family = Family,
                RoomNumber = RoomNumber,
                SpaceName = SpaceName,
                Id = Id,
                ZoneName = ZoneName,
                SpaceNumber = SpaceNumber,
                Functionality = Functionality,
                HostFamily = HostFamily,
                HostType = HostType,
                Document = Document,
                HostCategoryId = HostCategoryId,
                CategoryId = CategoryId,
                Mark = Mark,
                SystemType = SystemType,
                SystemName = SystemName,
                LevelSection = LevelSection,
                HostID = HostID,
                HostMark = HostMark,
                BID_Keynote = BID_Keynote,
                BID_Phase = BID_Phase
            };
        }

        public override bool Equals(object? obj)
        {
            // The pattern match already fails for null and for other types, so those return false.
            if (obj is ElementFilterInfo other && other != null)
            {
                return this.Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Compares every text criterion with ordinal string equality, plus HostCategoryId. Unlike
        /// MatchElement, null and empty strings count as different here, so a criterion left null
        /// and one set to "" make two filters unequal.
        /// </summary>
        public bool Equals(ElementFilterInfo other)
        {
            return
                Phase == other.Phase
                && Level == other.Level
                && Department == other.Department
                && RoomName == other.RoomName
                && Category == other.Category
                && Type == other.Type
                && Family == other.Family
                && SpaceName == other.SpaceName
                && RoomNumber == other.RoomNumber
                && Id == other.Id
                && ZoneName == other.ZoneName
                && SpaceNumber == other.SpaceNumber
                && Functionality == other.Functionality
                && HostType == other.HostType
                && HostFamily == other.HostFamily
                && Document == other.Document
                && BID_Keynote == other.BID_Keynote
                && BID_Phase == other.BID_Phase
                && Mark == other.Mark
                && SystemType == other.SystemType
                && SystemName == other.SystemName
                && LevelSection == other.LevelSection
                && HostID == other.HostID
                && HostCategoryId == other.HostCategoryId
                && HostFamily == other.HostFamily
                && HostType == other.HostType
                && HostMark == other.HostMark
                ;
        }


        public ElementFilterInfo()
        {

        }

        /// <summary>
        /// Fills properties by reflection: each column whose name exactly matches a public property
        /// name, case included, sets that property, and a DBNull cell becomes string.Empty. For
        /// example, columns Level = "L1", Phase = DBNull and Comment = "x" set Level to "L1" and
        /// Phase to "", and Comment is ignored. The cell is handed to SetValue unconverted, so a
        /// column named after a non-string property must hold a value of that property's type.
        /// </summary>
        public ElementFilterInfo(DataRow row)
        {
            var properties = GetType().GetProperties().Select(p => p.Name);
            foreach (DataColumn column in row.Table.Columns)
            {
                if (properties.Contains(column.ColumnName))
                    GetType().GetProperty(column.ColumnName).SetValue(this, row[column.ColumnName] is DBNull ? string.Empty : row[column.ColumnName]);
            }
        }
        /// <summary>
        /// Applies the criteria in a fixed order and returns false at the first one that fails. Any
        /// exception thrown while reading the element data ends the test with no match. For
        /// example, a null host element or a null category when its criterion is set throws, and
        /// the element is treated as not matching.
        /// </summary>
        public static bool MatchElement(ElementInfoCS elementInfo, ElementFilterInfo filter)
        {
            bool result = true;
            try
            {
                // Compares the element's Id, turned into text, with the filter string. A filter Id
                // of "12345" matches only the element whose Id prints as "12345", whatever the
                // other criteria say.
                if (!string.IsNullOrEmpty(filter.Id))
                {
                    if (elementInfo.Id.ToString() != filter.Id)
                        return false;
                    return true;
                }

                // The element's category id is reduced to an integer through IntOrLong and
                // compared with the enum's int value.
                if ((long)filter.CategoryId != -1 && elementInfo.Element.Category.Id.IntOrLong() != (int)filter.CategoryId)
                    return false;

                if (filter.HostCategoryId != int.MinValue && elementInfo.HostElement.Category.Id.IntOrLong() != filter.HostCategoryId)
                    return false;

                // Each remaining check passes when its filter string is null or empty. Otherwise
                // the element's value must equal it exactly.
                if (!CompareValueWithFilter(elementInfo.Document, filter.Document))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Category, filter.Category))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Department, filter.Department))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Family, filter.Family))
                    return false;

                if (!CompareValueWithFilter(elementInfo.SpaceName, filter.SpaceName))
                    return false;

                if (!CompareValueWithFilter(elementInfo.SpaceNumber, filter.SpaceNumber))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Type, filter.Type))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Level, filter.Level))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Phase, filter.Phase))
                    return false;

                if (!CompareValueWithFilter(elementInfo.RoomName, filter.RoomName))
                    return false;

                if (!CompareValueWithFilter(elementInfo.RoomNumber, filter.RoomNumber))
                    return false;

                if (!CompareValueWithFilter(elementInfo.ZoneName, filter.ZoneName))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Functionality, filter.Functionality))
                    return false;

                if (!CompareValueWithFilter(elementInfo.HostFamily, filter.HostFamily))
                    return false;

                if (!CompareValueWithFilter(elementInfo.HostType, filter.HostType))
                    return false;

                if (!CompareValueWithFilter(elementInfo.Mark, filter.Mark))
                    return false;

                if (!CompareValueWithFilter(elementInfo.SystemType, filter.SystemType))
                    return false;

                if (!CompareValueWithFilter(elementInfo.SystemName, filter.SystemName))
                    return false;

                if (!CompareValueWithFilter(elementInfo.HostID, filter.HostID))
                    return false;

                if (!CompareValueWithFilter(elementInfo.HostMark, filter.HostMark))
                    return false;
                
                if (!CompareValueWithFilter(elementInfo.BID_Keynote, filter.BID_Keynote))
                    return false;

                if (!CompareValueWithFilter(elementInfo.BID_Phase, filter.BID_Phase))
                    return false;
            }
            catch
            {
                return false;
            }
            // Reached only when every applied criterion passed.
            return result;
        }
        /// <summary>
        /// An empty or null filter acts as a wildcard. Otherwise the value must match ordinally,
        /// case included, after null is turned into empty. So filter "L1" rejects a null value, and
        /// "l1" rejects a value of "L1".
        /// </summary>
        private static bool CompareValueWithFilter(string value, string filter)
        {
            if (!string.IsNullOrEmpty(filter) && (NullToEmptyDataString(value) != NullToEmptyDataString(filter)))
                return false;
            return true;
        }

        /// <summary>
        /// Turns null into string.Empty so that a null value and an empty value compare equal.
        /// </summary>
        private static string NullToEmptyDataString(string input)
        {
            if (!string.IsNullOrEmpty(input))
                return input;
            return string.Empty;
        }
    }
}
