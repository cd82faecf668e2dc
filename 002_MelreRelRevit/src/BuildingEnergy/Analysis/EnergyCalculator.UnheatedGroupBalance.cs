/*
 * Computes one shared steady-state temperature for a group of unheated spaces and writes it to
 * each space's temperature parameter. The main method gathers the boundary records of the group's
 * spaces and adds up their H coefficients. It weights each coefficient by a temperature: the
 * neighbouring space's parameter, _teta_et_Celcius, _tetaEMCelcius, or the space's own temperature
 * less _tetaEMDCelcius. The Hv of each space is paired with _teta_et_Celcius, and gains are added
 * before the result is divided by the total H. After writing, the document is regenerated and the
 * return value reports whether the user cancelled the progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;
using MelreRel.ElementUtils;
using MelreRel.Geometry;
using MelreRel.ProgressBar;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.UnitUtilities;
using MelreRel.Utilities;
using Autodesk.Revit.DB.Structure;
using static MelreRel.Revit.BuildingEnergy.Analysis.EnergyCalculator.TetaCalculationMethodEnum;
using ParameterUtilsAc = MelreRel.ElementUtils.ParameterUtilsAc;
using SpatialElement = Autodesk.Revit.DB.SpatialElement;
using Autodesk.Revit.DB.Electrical;

namespace MelreRel.Revit.BuildingEnergy.Analysis;

public partial class EnergyCalculator
{
    #region Methods

    private bool RecalculateUnheatedTeta4Space(List<agaEnergyAnalysisSpace> spList, List<EnergySurfacesData> listToRoom, double Fhg, string tetaParameterName, bool calculateEnergy4Space)
    {
        // When UseFiGain4Unheated is set, the Fhg passed in is discarded and replaced by the sum
        // of Fi_gain over the group; otherwise the caller's value is used unchanged.
        if (UseFiGain4Unheated)
        {
            Fhg = 0;
            foreach (var sp in spList)
            {
                Fhg += sp.Fi_gain;
            }
        }

        if (calculateEnergy4Space)
        {
            foreach (var sp1 in spList)
            {
                // A foreach iteration variable cannot be passed by ref, so a local copy is used;
                // if CalculateEnergy4Space reassigns it, spList still holds the original
                // reference.
                var sp2 = sp1;
                CalculateEnergy4Space(ref sp2, true, true, true);
            }
        }

        var hSum = 0d;
        var hTetaSum = 0d;

        var groupSurfaces = new List<EnergySurfacesData>();

        foreach (agaEnergyAnalysisSpace sp in spList)
        {
            // Records are collected in spList order by matching Space with Equals; a space listed
            // twice would contribute its records twice.
            foreach (var energySurfacesData in listToRoom.Where(elem => elem.Space.Equals(sp)))
            {
                groupSurfaces.Add(energySurfacesData);
            }
        }

        foreach (var energySurfacesData in groupSurfaces)
        {
            var el = 0d;
            var psi = 0d;
            var g = 0d;
            var eg = 0d;

            var space = energySurfacesData.Space;
            SpatialElement toSpace = null;

            // Only the member named by Type is read. For any other Type value, all four
            // coefficients stay 0, so the record adds nothing to either sum.
            switch (energySurfacesData.Type)
            {
                case EnergySurfacesDataTypeEnum.Surface:
                    toSpace = energySurfacesData.Surface.ToRoomSpatialElement;
                    el = energySurfacesData.Surface.Hel;
                    psi = energySurfacesData.Surface.Hpsi;
                    g = energySurfacesData.Surface.Hg;
                    eg = energySurfacesData.Surface.Hge;
                    break;
                case EnergySurfacesDataTypeEnum.Opening:
                    toSpace = energySurfacesData.Opening.ToRoomSpatialElement;
                    el = energySurfacesData.Opening.Hel;
                    psi = energySurfacesData.Opening.Hpsi;
                    g = energySurfacesData.Opening.Hg;
                    eg = energySurfacesData.Opening.Hge;
                    break;
                case EnergySurfacesDataTypeEnum.AdditionalObject:
                    toSpace = energySurfacesData.AdditionalObject.ToRoomSpatialElement;
                    el = energySurfacesData.AdditionalObject.Hel;
                    psi = energySurfacesData.AdditionalObject.Hpsi;
                    g = energySurfacesData.AdditionalObject.Hg;
                    eg = energySurfacesData.AdditionalObject.Hge;
                    break;
            }

            var teta_i_Celcius = 0d;

            // With no neighbouring spatial element, the far-side temperature falls back to
            // _teta_et_Celcius.
            if (toSpace != null)
            {
                // HVACTemperature values are stored in API units and converted to Celsius, while
                // Numeric values are read as Celsius already. Any other method leaves the
                // temperature at 0.
                switch (_tetaCalculationMethod)
                {
                    case HVACTemperature:
                        teta_i_Celcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(toSpace, tetaParameterName).DUT_CELSIUS_FromApi();
                        break;
                    case Numeric:
                        teta_i_Celcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(toSpace, tetaParameterName);
                        break;
                }
            }
            else
            {
                teta_i_Celcius = _teta_et_Celcius;
            }

            // The el and psi terms use the neighbour temperature, g uses _tetaEMCelcius, and eg
            // uses this space's own temperature minus _tetaEMDCelcius. For example, an own
            // temperature of 18 and an offset of 5 weight eg by 13.
            hSum += el;
            hTetaSum += el * teta_i_Celcius;

            hSum += psi;
            hTetaSum += psi * teta_i_Celcius;

            hSum += g;
            hTetaSum += g * _tetaEMCelcius;

            hSum += eg;
            var tetaEG_Celcius = GetTetaCelcius(space.SpatialElement, tetaParameterName) - _tetaEMDCelcius;
            hTetaSum += eg * tetaEG_Celcius;
        }

        var hv = 0d;

        // Hv from each space is summed once; in the formula below, it is paired with
        // _teta_et_Celcius rather than with any neighbour.
        foreach (agaEnergyAnalysisSpace sp in spList)
        {
            hv += sp.GetHv();
        }

        // All spaces in the group share one steady temperature: gains plus every H·θ, divided by
        // the total H. Example: hSum = 10, hTetaSum = 200, hv = 5, θe = −10, Fhg = 0 gives
        // (200 − 50) / 15 = 10 °C. If hSum + hv is zero, the double division yields NaN or infinity.
        var teta = (hTetaSum + hv * _teta_et_Celcius + Fhg) / (hSum + hv);

        foreach (var sp in spList)
        {
            var el = sp.SpatialElement;

            // HVACTemperature converts the result back to API units and also writes Teta_itwe;
            // Numeric writes only tetaParameterName, as plain Celsius.
            switch (_tetaCalculationMethod)
            {
                case HVACTemperature:
                    var tetaApi = teta.DUT_CELSIUS_ToApi();
                    ParameterUtilsAc.SetParameterValue(el, tetaParameterName, tetaApi);
                    ParameterUtilsAc.SetParameterValue(el, EnergyParametersConstantsBE.Teta_itwe_ParameterName, tetaApi);
                    break;
                case Numeric:
                    ParameterUtilsAc.SetParameterValue(el, tetaParameterName, teta);
                    break;
            }

            // Each space in the group is flagged as unheated after its value is written.
            sp.IsUnheted = true;
        }

        // The document is regenerated so the written parameters take effect; cancellation is
        // checked only afterwards, so values are already written when false is returned.
        DocumentRefreshUtils.RegenerateDocument(_document);

        if (Progress.WasTerminatedByUser) return false;

        return true;
    }

    /// <summary>
    /// GetSpace is called for each Room in the active selection, and its result is not kept; a null
    /// or empty selection does nothing.
    /// </summary>
    public void CalculateEnergy1()
    {
        var userSelection = SelectionUtils.GetSelectionElements(_uiApp.ActiveUIDocument);

        if (!CollectionUtils.IsNullOrEmptyIList(userSelection))
        {
            foreach (var element in userSelection)
            {
                if (element is Room room)
                {
                    GetSpace(room);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Pairs a space with one boundary item; Type tells RecalculateUnheatedTeta4Space which of
    /// Surface, Opening or AdditionalObject to read.
    /// </summary>
    private class EnergySurfacesData
    {
        #region Constructors and destructors

        public EnergySurfacesData() { }

        public EnergySurfacesData(
            agaEnergyAnalysisSpace Space,
            agaEnergyAnalysisSurface Surface,
            agaEnergyAnalysisOpening Opening,
            agaEnergyAnalysisAdditionalObject AdditionalObject,
            ToRoomTypeEnum ToRoomType,
            EnergySurfacesDataTypeEnum Type)
        {
            this.Space = Space;
            this.Surface = Surface;
            this.Opening = Opening;
            this.AdditionalObject = AdditionalObject;
            this.ToRoomType = ToRoomType;
            this.Type = Type;
        }

        #endregion

        #region Fields

        public agaEnergyAnalysisSpace Space;
        public agaEnergyAnalysisSurface Surface;
        public agaEnergyAnalysisOpening Opening;
        public agaEnergyAnalysisAdditionalObject AdditionalObject;

        public ToRoomTypeEnum ToRoomType;

        public EnergySurfacesDataTypeEnum Type;

        #endregion
    }
}
