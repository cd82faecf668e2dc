using System.Collections.Generic;

namespace MelreRel.Revit.BuildingEnergy.Normatives
{
    /// <summary>
    /// The normative tables kept in Normatives.xml (read and written by NormativesManager through
    /// XmlSerializer): element types, the normatives, and the value each type has for a normative.
    /// </summary>
    public class NormativesDataset
    {
        private List<InstanceTypesRow> _instanceTypes = new List<InstanceTypesRow>();
        private List<TechnicalParametersRow> _technicalParameters = new List<TechnicalParametersRow>();
        private List<NormativesRow> _normatives = new List<NormativesRow>();
        private List<ObjectTypesRow> _objectTypes = new List<ObjectTypesRow>();

        public List<InstanceTypesRow> InstanceTypes
        {
            get { return _instanceTypes; }
            set { _instanceTypes = value; }
        }
        public List<TechnicalParametersRow> TechnicalParameters
        {
            get { return _technicalParameters; }
            set { _technicalParameters = value; }
        }
        public List<NormativesRow> Normatives
        {
            get { return _normatives; }
            set { _normatives = value; }
        }
        public List<ObjectTypesRow> ObjectTypes
        {
            get { return _objectTypes; }
            set { _objectTypes = value; }
        }

        public NormativesDataset()
        {

        }

        /// <summary>
        /// A named element type (a material or construction), of one object type.
        /// </summary>
        public class InstanceTypesRow
        {
            public int ID { get; set; }
            public string TypeName { get; set; }
            public int ObjectTypeID { get; set; }
        }

        /// <summary>
        /// The value one instance type has for one normative.
        /// </summary>
        public class TechnicalParametersRow
        {
            public int InstanceTypeID { get; set; }
            public int NormativeID { get; set; }
            public double Value { get; set; }
        }

        /// <summary>
        /// A normative; its Name is the energy parameter name it gives values for.
        /// </summary>
        public class NormativesRow
        {
            public int ID { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// A kind of object the instance types belong to.
        /// </summary>
        public class ObjectTypesRow
        {
            public int ID { get; set; }
        }
    }
}
