/*
 * Nested enums that the EnergyCalculator partial class uses to pick a calculation algorithm,
 * classify energy surface data, choose a ground calculation variant, choose between
 * HVACTemperature and Numeric for Teta, and classify the room on the other side. Each enum
 * reserves 0 as Undefined, which is also the value an unassigned field of that type holds.
 */
using System.Transactions;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Interfaces;
using MelreRel.Revit.Extentions.Common.Normatives;

using MelreRel.ElementExtentions;
using MelreRel.Utilities;
using MelreRel.Utilities.Extensions;
using MelreRel.ElementUtils;
using MelreRel.Revit.BuildingEnergy.Analysis.StorageData;


namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        public enum CalculationAlgorithmEnum
        {
            Undefined = 0,
            HeatingPower = 1,
            Energy = 2,
        }

        private enum EnergySurfacesDataTypeEnum
        {
            Undefined = 0,
            Surface = 1,
            Opening = 2,
            AdditionalObject = 3,
        }

        private enum GroundCalculationAlgorithmEnum
        {
            Undefined = 0,
            OnGround = 1,
            OnGroundHorizontal = 2,
            OnGroundVertical = 3,
            OnGroundBoth = 4,
        }

        public enum TetaCalculationMethodEnum
        {
            Undefined = 0,
            HVACTemperature = 1,
            Numeric = 2,
        }

        /// <summary>
        /// External, Heated and UnHeated are the three real classifications. Being private, the
        /// type is visible only inside EnergyCalculator.
        /// </summary>
        private enum ToRoomTypeEnum
        {
            Undefined = 0,

            External = 1,
            Heated = 2,
            UnHeated = 3
        }


    }
}
