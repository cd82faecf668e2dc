/*
 * Decides whether a space counts as heated and computes ground heat-transfer values for
 * underground floor surfaces in an energy analysis model. IsHeated wraps the recursive IsHeated1,
 * which walks from a space to its neighbours across slab-on-grade air surfaces and stores each
 * verdict with Set_WarmSpace. CalculateHg dispatches a surface by its gbXML type. Floors are split
 * by whether their space has underground walls, and then by which insulation parameters are set on
 * the floor element. The ground calculations fill U, dt, P, Hg, Hge, Hgi and Pg on the passed
 * element. RecalculateUnheatedTeta4Space balances Hel, Hpsi, Hg and Hge coefficients of the same
 * names to find an unheated space's temperature and writes it back to the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Autodesk.Revit.DB;
using MelreRel.Revit.Extentions.Common;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using MelreRel.Revit.Extentions;
using MelreRel.ProgressBar;
using MelreRel.Revit.UnitUtilities;
using System.Data;


namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        /// <summary>
        /// Returns true when the space is flagged heated, or when it reaches another space over
        /// slab-on-grade air surfaces and every such neighbour is heated in turn. Each outcome is
        /// written with Set_WarmSpace before returning, except on a revisit.
        /// </summary>
        private bool IsHeated1(EnergyData.agaEnergyAnalysisSpace space, HashSet<EnergyData.agaEnergyAnalysisSpace> visited = null)
        {
            bool res = false;
            var sp = space.SpatialElement;
            // visited holds the spaces on the path of this walk. Coming back to one of them proves
            // nothing, so a loop of neighbours with no heated space in it is unheated.
            visited = visited ?? new HashSet<EnergyData.agaEnergyAnalysisSpace>();
            // A revisit returns false without calling Set_WarmSpace, so only the first visit of a
            // space records a verdict.
            if (!visited.Add(space)) return false;
            // A space flagged heated wins at once, before any of its surfaces are inspected.
            if (Get_HeatedSpace(sp))
            {
                res = true;
                Set_WarmSpace(sp, res);
                return res;
            }

            // A raised exterior floor with no room on its other side makes the space unheated. The
            // projection to an anonymous type does not change the count.
            int count = space.Surfaces
                            .Where(item => item.EnergyElement.SurfaceType == Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.ExteriorFloor && item.EnergyElement.Type == Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.RaisedFloor && item.ToRoomSpatialElement == null)
                            .Select(item => new { surfaceType = item.EnergyElement.SurfaceType, type = item.EnergyElement.Type, toRoom = item.ToRoomSpatialElement, sur = item })
                            .Count();
            if (count > 0)
            {
                res = false;
                Set_WarmSpace(sp, res);

                return res;
            }
            // The same rule applies to an underground wall with no room behind it.
            count = space.Surfaces
                            .Where(item => item.EnergyElement.SurfaceType == Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.Wall && item.EnergyElement.Type == Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.UndergroundWall && item.ToRoomSpatialElement == null)
                            .Select(item => new { surfaceType = item.EnergyElement.SurfaceType, type = item.EnergyElement.Type, toRoom = item.ToRoomSpatialElement, sur = item })
                            .Count();
            if (count > 0)
            {
                res = false;
                Set_WarmSpace(sp, res);

                return res;
            }


            // res starts false. A space with no slab-on-grade air surfaces that is not flagged
            // heated therefore ends up unheated.
            foreach (var item in space.Surfaces
                            .Where(item => item.EnergyElement.SurfaceType == Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.Air && item.EnergyElement.Type == Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.SlabOnGrade)
                            .Select(item => new { surfaceType = item.EnergyElement.SurfaceType, type = item.EnergyElement.Type, toRoom = item.ToRoomSpatialElement, sur = item })
                            .ToList())
            {
                // Each neighbour must pass. The first missing room, missing energy space or
                // unheated neighbour ends the loop with false.
                res = true;
                if (item.toRoom == null)
                {
                    res = false;
                    Set_WarmSpace(sp, res);

                    return res;
                }

                var roomWithoutHeating = GetEnergyAnalysisSpace(item.toRoom);
                if (roomWithoutHeating == null)
                {
                    res = false;
                    Set_WarmSpace(sp, res);

                    return res;
                }
                // A copy of visited is passed so sibling branches do not see each other's spaces.
                // Only spaces on the current path count as revisits.
                if (!IsHeated1(roomWithoutHeating, new HashSet<EnergyData.agaEnergyAnalysisSpace>(visited)))
                {
                    res = false;
                    Set_WarmSpace(sp, res);

                    return res;
                }
            }

            // This is reached with true only when at least one slab-on-grade air surface exists
            // and all of them lead to heated spaces.
            Set_WarmSpace(sp, res);
            return res;
        }
        /// <summary>
        /// Resolves the element's energy space and delegates to IsHeated1. A null element or a
        /// missing energy space gives false.
        /// </summary>
        private bool IsHeated(SpatialElement spatialElement)
        {

            try
            {
                bool res = true;

                if (spatialElement == null)
                {
                    res = false;
                    Set_WarmSpace(spatialElement, res);
                    return res;
                }

                var roomEnergy = GetEnergyAnalysisSpace(spatialElement);
                if (roomEnergy == null)
                {
                    res = false;
                    Set_WarmSpace(spatialElement, res);

                    return res;
                }

                if (!IsHeated1(roomEnergy))
                {
                    res = false;
                    Set_WarmSpace(spatialElement, res);
                    return res;
                }
                Set_WarmSpace(spatialElement, res);
                return res;
            }

            catch (Exception)
            {
            }

            // Reached only when an exception is caught. It returns false without recording
            // anything through Set_WarmSpace.
            return false;
        }

        /// <summary>
        /// Only underground walls and underground slabs get ground values. Every other surface
        /// type, and any non-surface element, skips straight to the Hel check.
        /// </summary>
        private void CalculateHg(ref EnergyData.agaDataBase baseElement)
        {
            if (baseElement is EnergyData.agaEnergyAnalysisSurface)
            {
                var sur = baseElement as EnergyData.agaEnergyAnalysisSurface;
                switch (sur.EnergyElement.Type)
                {
                    case Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.UndergroundWall:
                        CalculateHgWall(ref baseElement);
                        break;
                    case Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.UndergroundSlab:
                        CalculateHgFloor(ref baseElement);
                        break;
                    default:
                        break;
                }
            }
            // Once ground coefficients are present (|Hg| above 0.001), the element's Hel is
            // zeroed. This keeps it from adding heat both as transmission and as ground loss in
            // sums such as the one in RecalculateUnheatedTeta4Space.
            if (Math.Abs(baseElement.Hg) > 0.001)
                baseElement.Hel = 0;
            return;
        }

        private void CalculateHgFloor(ref EnergyData.agaDataBase baseElement)
        {
            var sur = baseElement as EnergyData.agaEnergyAnalysisSurface;
            // The choice rests only on whether the floor's own space holds any underground wall
            // surfaces.
            if (GetUndergroundWalls(sur).Count == 0)
            {
                CalculateHgFloorWithoutWalls(ref baseElement);
            }
            else
            {
                CalculateHgFloorWithWalls(ref baseElement);
            }
        }

        /// <summary>
        /// Collects the surfaces of the same space that are both gbXML UndergroundWall and wall
        /// surfaces. Returns an empty list when there are none, never null.
        /// </summary>
        public static List<EnergyData.agaEnergyAnalysisSurface> GetUndergroundWalls(EnergyData.agaEnergyAnalysisSurface sur)
        {
            List<EnergyData.agaEnergyAnalysisSurface> undergroundWalls = new List<EnergyData.agaEnergyAnalysisSurface>();
            foreach (var item in sur.EnergySpace.Surfaces.Where(item => item.EnergyElement.Type == Autodesk.Revit.DB.Analysis.gbXMLSurfaceType.UndergroundWall && item.EnergyElement.SurfaceType == Autodesk.Revit.DB.Analysis.EnergyAnalysisSurfaceType.Wall)
                                       .Select(item => new { type = item.EnergyElement.Type, surfaceType = item.EnergyElement.SurfaceType, surface = item }))
            {
                undergroundWalls.Add(item.surface);
            }
            
            return undergroundWalls;
            
        }

        /// <summary>
        /// The three insulated algorithms share one routine, which receives the algorithm to tell
        /// them apart.
        /// </summary>
        private void CalculateHgFloorWithoutWalls(ref EnergyData.agaDataBase baseElement)
        {
            var floor = baseElement as EnergyData.agaEnergyAnalysisSurface;
            var alg = GetHgFloorAlgorithm(floor);
            switch (alg)
            {
                case GroundCalculationAlgorithmEnum.OnGround:
                    CalculateHgFloorWithoutWallsOnGround(ref baseElement);
                    break;
                case GroundCalculationAlgorithmEnum.OnGroundHorizontal:
                case GroundCalculationAlgorithmEnum.OnGroundVertical:
                case GroundCalculationAlgorithmEnum.OnGroundBoth:
                    CalculateHgFloorWithoutWallsOnGroundHorizontal(ref baseElement, alg);
                    break;
                // Undefined means reading the insulation parameters failed. The element's ground
                // values are then left as they were.
                default:
                    return;
            }
        }

        /// <summary>
        /// Reads depth, thickness and conductivity for horizontal (_h) and vertical (_v) edge
        /// insulation from the floor element. A value counts as set when its magnitude exceeds
        /// 1e-6.
        /// </summary>
        private GroundCalculationAlgorithmEnum GetHgFloorAlgorithm(EnergyData.agaEnergyAnalysisSurface sur)
        {
            
            try
            {
               
                var D_h = GetDh(sur.OriginatingElement);
                var d_h = Get_d_h(sur.OriginatingElement);
                var liamda_h = GetLiamda_h(sur.OriginatingElement);
                var D_v = GetDv(sur.OriginatingElement);
                var d_v = Get_d_v(sur.OriginatingElement);
                var liamda_v = GetLiamda_v(sur.OriginatingElement);
                
                //Горизонт и верт утепление
                if ((Math.Abs(D_h) > 0.000001) &&                        
                        (Math.Abs(d_h) > 0.000001) &&                      
                        (Math.Abs(liamda_h) > 0.000001) &&                       
                        (Math.Abs(D_v) > 0.000001) &&                    
                        (Math.Abs(d_v) > 0.000001) &&                      
                        (Math.Abs(liamda_v) > 0.000001))                  
                {
                    // Reached only when all six values are set.
                    return GroundCalculationAlgorithmEnum.OnGroundBoth;
                }

                //Горизонтальное утепление
                if ((Math.Abs(D_h) > 0.000001) &&
                         (Math.Abs(d_h) > 0.000001) &&                      
                        (Math.Abs(liamda_h) > 0.000001))                        
                {
                    // Reached when all three horizontal values are set but some vertical value is
                    // not.
                    return GroundCalculationAlgorithmEnum.OnGroundHorizontal;
                }
                //Вертикальное утепление
                if ((Math.Abs(D_v) > 0.000001) &&

                        (Math.Abs(d_v) > 0.000001) &&                      
                        (Math.Abs(liamda_v) > 0.000001))                  
                {
                    // Reached when the vertical triple is complete and the horizontal one is not.
                    // If only part of either triple is set, the result falls through to OnGround.
                    return GroundCalculationAlgorithmEnum.OnGroundVertical;
                }
                //Нет утепления

                return GroundCalculationAlgorithmEnum.OnGround;
            }
            catch (Exception)
            {

            }
            // Any exception while reading the parameters gives Undefined, which
            // CalculateHgFloorWithoutWalls treats as "do nothing".
            return GroundCalculationAlgorithmEnum.Undefined;
        }

        /// <summary>
        /// Uninsulated slab on ground. U comes from GetUo using the characteristic dimension B_prim
        /// and the equivalent thickness d_t. Both are requested with the flag false.
        /// </summary>
        private void CalculateHgFloorWithoutWallsOnGround(ref EnergyData.agaDataBase baseElement)
        {
            var floor = baseElement as EnergyData.agaEnergyAnalysisSurface;
            var B_prim = GetBprim(floor, false);
            var d_t = Get_dt(floor, false);
            var groundElevation = ElementUtils.ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(_document.ProjectInformation, EnergyParametersConstantsBE.GroundElevation_ParameterName);
            var levelElevation = ElementUtils.LevelUtils.Level(floor.OriginatingElement).Elevation;
            var floorElevation = ElementUtils.ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(floor.OriginatingElement, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
            //U_o
            var U_o = GetUo(B_prim, d_t);
            baseElement.U = U_o;
            baseElement.dt = d_t;
            double AreaNetto = floor.AreaNetto.DUT_SQUARE_METERS_FromApi();
            // Hg is the steady coefficient: net area in m² times U_o.
            baseElement.Hg = AreaNetto * U_o;
            var P = GetP(floor, false);
            baseElement.P = P;
            // Periodic external coefficient. For example, with _delta/d_t = 1, ln(2) ≈ 0.693, so
            // Hge ≈ 0.256·P·_liamdaGR.
            baseElement.Hge = 0.37 * P * _liamdaGR * Math.Log((_delta / d_t) + 1);
            // Periodic internal coefficient. With _delta/d_t = 1, sqrt(2/(2²+1)) ≈ 0.632, so Hgi ≈
            // 0.632·AreaNetto·_liamdaGR/d_t.
            baseElement.Hgi = AreaNetto * (_liamdaGR / d_t) * Math.Sqrt(2 / (Math.Pow((1 + (_delta / d_t)), 2) + 1));
            var tetaCelcius = GetTetaCelcius(floor.EnergySpace.SpatialElement);
            // Pg combines the steady loss over the space-to-ground temperature difference with the
            // periodic part driven by _tetaEMDCelcius.
            baseElement.Pg = baseElement.Hg * (tetaCelcius - _tetaEMCelcius) + baseElement.Hge * _tetaEMDCelcius;
        }

        /// <summary>
        /// Edge-insulated slab on ground. The GetDeltaPsi* helpers return the linear correction
        /// deltaPsi and fill newdHoriz/newdVert through ref, and the Hge formula later uses those
        /// two values.
        /// </summary>
        private void CalculateHgFloorWithoutWallsOnGroundHorizontal(ref EnergyData.agaDataBase baseElement, GroundCalculationAlgorithmEnum algor)
        {
            var floor = baseElement as EnergyData.agaEnergyAnalysisSurface;
            var B_prim = GetBprim(floor, false);
            var d_t = Get_dt(floor, false);
            #region Горизонт и верт утепление
            GroundCalculationAlgorithmEnum choosenAlgor = algor;
            double deltaPsi = 0;
            var U_o = GetUo(B_prim, d_t);
            double newdHoriz = 0;
            double newdVert = 0;
            switch (algor)
            {
                case GroundCalculationAlgorithmEnum.OnGroundHorizontal:
                    deltaPsi = GetDeltaPsiHorizontal(floor.OriginatingElement, d_t, ref newdHoriz, ref newdVert);
                    break;

                case GroundCalculationAlgorithmEnum.OnGroundVertical:
                    deltaPsi = GetDeltaPsiVertical(floor.OriginatingElement, d_t, ref newdHoriz, ref newdVert);
                    break;
                case GroundCalculationAlgorithmEnum.OnGroundBoth:
                    // With both insulation types present, each correction is computed separately
                    // and the one giving the lower U is kept. Example: with U_o = 0.30 and B_prim
                    // = 5, deltaPsi1 = -0.10 gives U1 = 0.26, deltaPsi2 = -0.05 gives U2 = 0.28,
                    // so the horizontal branch wins.
                    double newdHoriz1 = 0, newdVert1 = 0;
                    var deltaPsi1 = GetDeltaPsiHorizontal(floor.OriginatingElement, d_t, ref newdHoriz1, ref newdVert1);
                    var U1 = U_o + 2 * deltaPsi1 / B_prim;
                    double newdHoriz2 = 0, newdVert2 = 0;
                    var deltaPsi2 = GetDeltaPsiVertical(floor.OriginatingElement, d_t, ref newdHoriz2, ref newdVert2);
                    var U2 = U_o + 2 * deltaPsi2 / B_prim;

                    // A tie also picks horizontal. choosenAlgor records the pick so the Hge
                    // formula below matches it.
                    if (U1 <= U2)
                    {
                        deltaPsi = deltaPsi1;
                        newdHoriz = newdHoriz1;
                        newdVert = newdVert1;
                        choosenAlgor = GroundCalculationAlgorithmEnum.OnGroundHorizontal;
                    }
                    else
                    {
                        deltaPsi = deltaPsi2;
                        newdHoriz = newdHoriz2;
                        newdVert = newdVert2;
                        choosenAlgor = GroundCalculationAlgorithmEnum.OnGroundVertical;
                    }

                    break;
            }

            // U adds 2·deltaPsi/B_prim to the uninsulated U_o, so a negative deltaPsi lowers U.
            var U = U_o + 2 * deltaPsi / B_prim;
            baseElement.U = U;
            baseElement.dt = d_t;
            double AreaNetto = floor.AreaNetto.DUT_SQUARE_METERS_FromApi();
            var Hgds = AreaNetto * U;
            var P = GetP(floor, false);
            // U already holds the edge correction 2·deltaPsi/B_prim, that is P·deltaPsi over the area.
            baseElement.Hg = Hgds;
            baseElement.P = P;
            switch (choosenAlgor)
            {
                case GroundCalculationAlgorithmEnum.OnGroundHorizontal:
                    // Horizontal insulation blends the two logarithmic terms with the factor
                    // e^(-newdHoriz/_delta). The vertical case below uses e^(-2·newdHoriz/_delta)
                    // instead.
                    baseElement.Hge = 0.37 * P * _liamdaGR * ((1 - Math.Pow(Math.E, -newdHoriz / _delta)) * Math.Log((_delta / (d_t + newdVert)) + 1) + Math.Pow(Math.E, -newdHoriz / _delta) * Math.Log((_delta / d_t) + 1));
                    break;
                case GroundCalculationAlgorithmEnum.OnGroundVertical:
                    baseElement.Hge = 0.37 * P * _liamdaGR * ((1 - Math.Pow(Math.E, -2 * newdHoriz / _delta)) * Math.Log((_delta / (d_t + newdVert)) + 1) + Math.Pow(Math.E, -2 * newdHoriz / _delta) * Math.Log((_delta / d_t) + 1));
                    break;
                default:
                    break;
            }
            // Hgi uses the same expression as the uninsulated case. It does not depend on
            // newdHoriz or newdVert.
            baseElement.Hgi = AreaNetto * (_liamdaGR / d_t) * Math.Sqrt(2 / (Math.Pow((1 + (_delta / d_t)), 2) + 1));

            var tetaCelcius = GetTetaCelcius(floor.EnergySpace.SpatialElement);
            baseElement.Pg = baseElement.Hg * (tetaCelcius - _tetaEMCelcius) + baseElement.Hge * _tetaEMDCelcius;
            #endregion
        }

        /// <summary>
        /// Solves a steady heat balance for an unheated space: teta = (Σ(H·θ) + Hv·θe + Fhg) / (ΣH
        /// + Hv). Returns false only when the user has cancelled the progress, after the value is
        /// already written.
        /// </summary>
        private bool RecalculateUnheatedTeta4Space(EnergyData.agaEnergyAnalysisSpace sp, List<EnergySurfacesData> listToRoom, double Fhg, string tetaParameterName, bool calculateEnergy4Space)
        {
            var space = sp;
            // When UseFiGain4Unheated is set, the passed Fhg is ignored in favour of the space's
            // own Fi_gain.
            if (UseFiGain4Unheated)
                Fhg = space.Fi_gain;
            // When requested, CalculateEnergy4Space refreshes the space's coefficients first so
            // the sums below use current values.
            if (calculateEnergy4Space)
                CalculateEnergy4Space(ref space, true, true, false);
            double numerator = 0;
            double numeratorSingleChoise = 0;
            foreach (var item in listToRoom)
            {
                Autodesk.Revit.DB.SpatialElement ToRoomSpatialElement = null;
                double Hel = 0, Hpsi = 0, Hg = 0, Hge = 0;
                switch (item.Type)
                {
                    case EnergySurfacesDataTypeEnum.Surface:
                        ToRoomSpatialElement = item.Surface.ToRoomSpatialElement;
                        Hel = item.Surface.Hel;
                        Hpsi = item.Surface.Hpsi;
                        Hg = item.Surface.Hg;
                        Hge = item.Surface.Hge;

                        break;
                    case EnergySurfacesDataTypeEnum.Opening:
                        ToRoomSpatialElement = item.Opening.ToRoomSpatialElement;
                        Hel = item.Opening.Hel;
                        Hpsi = item.Opening.Hpsi;
                        Hg = item.Opening.Hg;
                        Hge = item.Opening.Hge;

                        break;
                    case EnergySurfacesDataTypeEnum.AdditionalObject:
                        ToRoomSpatialElement = item.AdditionalObject.ToRoomSpatialElement;
                        Hel = item.AdditionalObject.Hel;
                        Hpsi = item.AdditionalObject.Hpsi;
                        Hg = item.AdditionalObject.Hg;
                        Hge = item.AdditionalObject.Hge;

                        break;
                    default: break;
                }
                double tetaCelcius = 0;
                // A neighbour's temperature is read from the same parameter, converted from
                // internal units only in HVACTemperature mode. Any other method leaves it at 0.
                // With no neighbour, the outdoor temperature _teta_et_Celcius is used.
                if (ToRoomSpatialElement != null)
                {
                    switch (_tetaCalculationMethod)
                    {
                        case TetaCalculationMethodEnum.HVACTemperature:
                            tetaCelcius = ElementUtils.ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(ToRoomSpatialElement, tetaParameterName).DUT_CELSIUS_FromApi();
                            break;
                        case TetaCalculationMethodEnum.Numeric:
                            tetaCelcius = ElementUtils.ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(ToRoomSpatialElement, tetaParameterName);
                            break;
                        default:
                            break;
                    }
                }
                else
                    tetaCelcius = _teta_et_Celcius;

                // Transmission terms are weighted by the neighbour's temperature.
                var hTransmission = Hel + Hpsi;
                numerator += hTransmission;
                numeratorSingleChoise += hTransmission * tetaCelcius;

                // The steady ground term Hg is weighted by _tetaEMCelcius. Both ground
                // coefficients still enter the denominator.
                var hGround = Hg + Hge;
                numerator += hGround;
                numeratorSingleChoise += Hg * _tetaEMCelcius;
                // This reads the space's own stored temperature from before the call, because the
                // new value is written only after the loop. The result therefore depends on the
                // previous value.
                var Hge4Uns = GetTetaCelcius(space.SpatialElement, tetaParameterName) - _tetaEMDCelcius;
                numeratorSingleChoise += Hge * Hge4Uns;

            }

            double Hv = space.GetHv();
            var denominatorSingleChoise = numerator + Hv;
            // Example: ΣH = 10 with weighted sum 100, Hv = 5, θe = -20, Fhg = 50 gives (100 − 100
            // + 50) / 15 ≈ 3.33 °C.
            var teta = (numeratorSingleChoise + Hv * _teta_et_Celcius + Fhg) / denominatorSingleChoise;
            var spatialElement = sp.SpatialElement;
            // In HVACTemperature mode the value is converted to internal units and also stored in
            // Teta_itwe. In Numeric mode it is stored as is.
            switch (_tetaCalculationMethod)
            {
                case TetaCalculationMethodEnum.HVACTemperature:
                    var tetaApi = teta.DUT_CELSIUS_ToApi();
                    ElementUtils.ParameterUtilsAc.SetParameterValue(spatialElement, tetaParameterName, tetaApi);
                    ElementUtils.ParameterUtilsAc.SetParameterValue(spatialElement, EnergyParametersConstantsBE.Teta_itwe_ParameterName, tetaApi);
                    break;
                case TetaCalculationMethodEnum.Numeric:
                    ElementUtils.ParameterUtilsAc.SetParameterValue(spatialElement, tetaParameterName, teta);
                    break;
                default:
                    break;
            }
            // Regenerating the document makes the written temperatures visible to later reads in
            // the same calculation.
            spatialElement.Document.Regenerate();
            if (Progress.WasTerminatedByUser)
                return false;
            return true;
        }
    }
}
