/*
 * Iteratively recalculates the temperatures of unheated spaces room by room, and rolls space loads
 * up into their Revit rooms. RecalculateUnheatedTeta_01 seeds a temperature parameter on every
 * listed space and regenerates the document. It then runs several rounds over the room ids,
 * passing each room's spaces to RecalculateUnheatedTeta4Space. It regenerates after each round so
 * the next round reads the values just written. RefreshRoomData sums each room's space Ph values
 * into the room's design heating or cooling load and copies teta_it from one of the room's spaces.
 * GetUvalue and SetParameterTeta are helpers for reading U values and writing temperatures.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

using System;
using System.Collections.Generic;
using System.Linq;

using MelreRel.ElementExtentions;
using MelreRel.ElementUtils;
using MelreRel.ProgressBar;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.UnitUtilities;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        public bool RecalculateUnheatedTeta_01(List<acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData> qSpaces, List<string> qRoomsIds, string tetaParameterName, bool calculateSpaces = true, int cycleCount = 3, string initialValueFromField = null)
        {
            try
            {
                double Fhg = 0;
                Progress.ProgressInit(qSpaces.Count() * cycleCount);

                // 0 °C is converted to Revit internal units so it can be written directly as the
                // seed temperature.
                double initialTeta = 0d.DUT_CELSIUS_ToApi();
                //Sæt initial teta - 0 grader på alle -
                foreach (acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData item in qSpaces)
                {
                    // When a field name is given, each space is seeded from its own value in that
                    // parameter instead of 0 °C.
                    if (!string.IsNullOrEmpty(initialValueFromField))
                        initialTeta = item.space.SpatialElement.GetParameterValueAsDoubleNotNullable(initialValueFromField);

                    item.space.SpatialElement.SetParameterValue(tetaParameterName, initialTeta);

                    // På unheated rum fastsæt eksisterende hidden load otherwise hvis de har indgående varme og temp
                    if (UseFiGain4Unheated)
                    {
                        agaEnergyAnalysisSpace space = item.space;
                        SetFiGain(ref space);
                    }
                }
                // Regenerating makes the seeded values visible before the first round reads them.
                _document.RegenerateDocument();

                GC.Collect();
                Progress.ShowCancelButton();

                // Each round reads temperatures written by the previous round, so later rounds
                // work from updated neighbour values.
                for (int round = 0; round < cycleCount; round++)
                {
                    foreach (string roomUid in qRoomsIds)
                    {
                        // Spaces are grouped by the room they belong to, so one call handles all
                        // spaces of a room together.
                        IEnumerable<acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData> spaces = qSpaces.Where(item => item.roomUid == roomUid);
                        List<agaEnergyAnalysisSpace> roomSpaces = new List<agaEnergyAnalysisSpace>();
                        foreach (acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData s in spaces)
                        {
                            roomSpaces.Add(s.space);
                        }
                        // An id with no matching spaces leaves roomSpaces empty, and the index
                        // throws; the catch only skips the progress label.
                        try
                        {
                            Progress.SetComment(roomSpaces[0].SpatialElement.Number);
                        }
                        catch
                        {

                        }
                        // A false result from any room ends all remaining rounds and reports
                        // failure.
                        if (!RecalculateUnheatedTeta4Space(roomSpaces, _listToRoom, Fhg, tetaParameterName, calculateSpaces))
                            return false;

                        Progress.ProgressNext();
                        // Cancellation is checked after each room, so a cancel takes effect within
                        // the current round.
                        if (Progress.WasTerminatedByUser)
                            return false;
                    }
                    _document.RegenerateDocument();
                }
                Progress.HideCancelButton();
                Progress.SetComment("");
                Progress.ProgressMargue();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported as a message and the method returns false.
                UtilitiesBE.ShowText(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns the instance U parameter when its magnitude exceeds 0.001, otherwise the type's
        /// U-value; e.g. type 0.3 and instance 0 gives 0.3, while instance 0.25 gives 0.25. A null
        /// element or any exception gives 0.
        /// </summary>
        public static double GetUvalue(Element element)
        {
            try
            {
                if (element == null) return 0;
                double p1 = element.GetObjectTypeAsElement().GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.U_Value_ParameterName);
                double p2 = element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.U_ParameterName);

                double u = p1;
                if (Math.Abs(p2) > 0.001)
                    u = p2;

                return u;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// The value is converted from Celsius only under the HVACTemperature method; otherwise it
        /// is written unchanged, and a missing parameter is ignored.
        /// </summary>
        public void SetParameterTeta(Element element, string parameterName, double value)
        {
            Parameter p = element.GetParameter(parameterName);
            if (p != null)
            {
                double tetaValue = value;
                if (_tetaCalculationMethod == TetaCalculationMethodEnum.HVACTemperature)
                    tetaValue = value.DUT_CELSIUS_ToApi();
                p.Set(tetaValue);
            }
        }

        public void RefreshRoomData()
        {
            IEnumerable<agaEnergyAnalysisSpace> Spaces = _energyData.Spaces.Where(item => item.SpatialElement is Autodesk.Revit.DB.Mechanical.Space);
            // Nothing is done unless at least one spatial element is a mechanical Space.
            if (Spaces.Count() == 0) return;

            // Collects the distinct unique ids of the rooms that contain at least one Space.
            List<string> roomsIds = _energyData.Spaces.Select(item => new { item, space = item.SpatialElement as Autodesk.Revit.DB.Mechanical.Space })
                .Select(item => new { item, room = item.space?.Room }).Where(item => item.item.item.SpatialElement is Autodesk.Revit.DB.Mechanical.Space && item.room != null).Select(item => item.room.UniqueId).Distinct().ToList();

            foreach (string roomUniqueId in roomsIds)
            {
                Room room = _document.GetElement(roomUniqueId) as Room;
                double summary = 0;
                // Selects the Spaces whose containing room is the current room.
                List<Autodesk.Revit.DB.Mechanical.Space> spaces =
                    Spaces.Select(item => new { item, space = item.SpatialElement as Space }).Select(item => new { item, room = item.space?.Room })
                    .Where(item => item.room != null && item.room.UniqueId == room.UniqueId).Select(item => item.item.space).ToList();

                if (spaces.Count() == 0) continue;

                Parameter p = null;
                // CoolingP decides whether the sum goes to the design cooling load or the design
                // heating load.
                if (CoolingP)
                {
                    p = room.GetParameter(EnergyParametersConstantsBE.DesignCoolingLoad_ParameterName);
                }
                else
                {
                    p = room.GetParameter(EnergyParametersConstantsBE.DesignHeatingLoad_ParameterName);
                }
                if (p != null)
                {
                    foreach (Autodesk.Revit.DB.Mechanical.Space space in spaces)
                    {
                        double ph = space.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Ph_ParameterName);
                        summary = summary + ph;
                    }

                    if (CoolingP)
                    {
                        // Cooling Ph values are summed as negatives, so the sign is flipped; e.g.
                        // spaces at -300 and -200 give 500.
                        summary = summary * -1;
                    }

                    // Totals below _1Watt, including any negative total, are stored as zero.
                    if (summary < _1Watt)
                    {
                        summary = 0;
                    }

                    p.Set(summary);
                }

                // teta_it is copied from the first Space of the room, even when the load parameter
                // is missing.
                double teta_it = spaces[0].GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Teta_it_ParameterName);
                room.SetParameterValue(EnergyParametersConstantsBE.Teta_it_ParameterName, teta_it);
            }
        }
    }
}
