/*
 * Describes one energy parameter: its name, its kind of value, whether it is chosen from a list or
 * may be picked, and a code string. A nested PickableParameterInfo holds an ElementFilterInfo, a
 * selected element id and a value expression for the pick. Equality and hashing rest on Name
 * alone.
 */
using System;

namespace MelreRel.Revit.BuildingEnergy.Normatives
{
    public class EnergyParameter
    {
        private string _name;
        private ValueType _type;
        private bool _selectFromList;

        private string _mlCode;
        private bool _allowPick;

        private PickableParameterInfo _pickInfo;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool SelectFromList
        {
            get { return _selectFromList; }
            set { _selectFromList = value; }
        }
        public ValueType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string MlCode
        {
            get { return _mlCode; }
            set { _mlCode = value; }
        }
        public bool AllowPick
        {
            get { return _allowPick; }
            set { _allowPick = value; }
        }
        public PickableParameterInfo PickInfo
        {
            get { return _pickInfo; }
            set { _pickInfo = value; }
        }

        /// <summary>
        /// Two parameters with the same Name are equal; an object of another type never is.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj == null)
                return false;
            // Names compare ordinally, so "Heat" and "heat" make different parameters.
            return obj is EnergyParameter other && other.Name == Name;
        }

        /// <summary>
        /// Throws when Name is null, so Name must be set before an instance is put in a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
        public EnergyParameter()
        {

        }

        /// <summary>
        /// Groups the data for a picked value: the criteria used to filter elements, the chosen
        /// element id and an expression as text.
        /// </summary>
        public class PickableParameterInfo
        {
            private ElementFilterInfo _elementFilter;
            /// <summary>
            /// Stored as an int, and it stays 0 until it is assigned.
            /// </summary>
            private int _selectedElementId;
            private string _valueExpression;

            public ElementFilterInfo ElementFilter
            {
                get { return _elementFilter; }
                set { _elementFilter = value; }
            }
            public int SelectedElementId
            {
                get { return _selectedElementId; }
                set { _selectedElementId = value; }
            }
            public string ValueExpression
            {
                get { return _valueExpression; }
                set { _valueExpression = value; }
            }

            public PickableParameterInfo()
            {

            }
        }

        /// <summary>
        /// Text is the default for a new EnergyParameter, because it is the first member and so has
        /// the value 0.
        /// </summary>
        public enum ValueType
        {
            Text,
            Int,
            Number,
            Bool
        }
    }
}
