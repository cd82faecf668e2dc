/*
 * Computes ground-related dimensions and heat-capacity and heat-loss values for the
 * energy-analysis surfaces of a space, as part of the EnergyCalculator partial class. Get_dt,
 * Get_dw, GetBprim and GetP derive a thickness-plus-resistance value, a U-based value and a ratio
 * of net area to half the perimeter. To do so they read sibling surfaces of the same EnergySpace
 * and convert API lengths and areas to metres. CalculateCm picks an internal or external k
 * parameter from the element's type and writes k, Cm and Am onto the element, probing neighbouring
 * rooms or spaces for interior walls. CalculateP multiplies the element's Hel and Hpsi, which must
 * already be set, by a temperature difference read through GetTetaCelcius according to
 * _tetaCalculationMethod.
 */
using MelreRel.Utilities;
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using Autodesk.Revit.DB.Analysis;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Geometry;
using MelreRel.ElementUtils;
using MelreRel.Revit.UnitUtilities;
using MelreRel.Revit.Extentions.Common;
using Autodesk.Revit.Creation;
using Microsoft.VisualBasic.FileIO;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        /// <summary>
        /// Returns dt in metres plus _liamdaGR divided by a U-value, where dt and the U-value come
        /// from the surface or its siblings in the same EnergySpace, depending on the element kind
        /// and the underground flag. Example: dt 0.3 m, _liamdaGR 2.0 and U 0.5 give 0.3 + 2.0 × 2
        /// = 4.3.
        /// </summary>
        private double Get_dt(agaEnergyAnalysisSurface sur, bool underground)
        {
            double dt = 0;
            double U_Value = 0;

            if (underground)
            {
                // For an underground wall, dt is the wall's own thickness, but the U-value is
                // taken from a ceiling of the same space with orientation "B" if one exists.
                if (sur.OriginatingElement is Wall w)
                {
                    dt = w.Width;
                    //for underground areas only
                    var equivalentSurfaces = sur.EnergySpace.Surfaces
                        .Select(item => new
                        {
                            item,
                            Uv = GetUvalue(item),
                        })
                        .OrderByDescending(d => d.Uv)
                        .Where(d => d.item.EnergyElement.Type == gbXMLSurfaceType.Ceiling && d.item.Orientation == "B")
                        .Select(d => new { d.item, d.Uv });

                    // Ordering happens before the filter and Where keeps that order, so First
                    // picks the matching ceiling with the highest U-value; with no match the
                    // wall's own U-value is used.
                    if (equivalentSurfaces.Count() == 0)
                    {
                        U_Value = GetUvalue(sur); // return this wall
                    }
                    else
                    {
                        U_Value = equivalentSurfaces.First().Uv; //first
                    }
                }
                else if (sur.OriginatingElement is Floor)
                {
                    //for ground areas only
                    var equivalentSurfaces = sur.EnergySpace.Surfaces
                        .Select(item => new
                        {
                            item,
                            wall = item.OriginatingElement as Wall
                        })
                        .Select(d => new
                        {
                            d,
                            width = d.wall == null ? 0 : d.wall.Width
                        })
                        .OrderBy(d => d.width)
                        .Where(d => d.d.item.EnergyElement.Type == gbXMLSurfaceType.UndergroundWall && d.d.wall != null)
                        .Select(d => new { d.d.item, d.width });

                    // For an underground floor, dt is the thickness of the thinnest underground
                    // wall in the same space (ascending order survives the filter), or 0 when the
                    // space has none, while the U-value is always the floor's own.
                    if (equivalentSurfaces.Count() == 0)
                    {
                        dt = 0;

                    }
                    else
                    {
                        dt = equivalentSurfaces.First().width; //First
                    }
                    U_Value = GetUvalue(sur); //grounded Floor
                }
            }
            else
            {
                // Above ground only floors get a dt and U-value here; for any other element both
                // stay 0.
                if (sur.OriginatingElement is Floor)
                {
                    //for grounded areas only
                    var equivalentSurfaces = sur.EnergySpace.Surfaces
                        .Select(item => new
                        {
                            item,
                            wall = item.OriginatingElement as Wall
                        })
                        .Select(d => new
                        {
                            d,
                            width = d.wall == null ? 0 : d.wall.Width
                        })
                        .OrderBy(d => d.width)
                        .Where(d => d.d.wall != null && d.d.item.EnergyElement.SurfaceType == EnergyAnalysisSurfaceType.Wall && d.d.item.EnergyElement.Type == gbXMLSurfaceType.ExteriorWall)
                        .Select(d => new { d.d.item, d.width });

                    // The same thinnest-wall rule as below ground, but only walls of gbXML type
                    // ExteriorWall whose surface type is Wall are considered.
                    if (equivalentSurfaces.Count() == 0)
                    {
                        dt = 0;

                    }
                    else
                    {
                        dt = equivalentSurfaces.First().width; //First
                    }
                    U_Value = GetUvalue(sur); //grounded Floor
                }
            }

            // Only dt is converted from API length units; the _liamdaGR / U term is added as
            // computed.
            return dt.DUT_METERS_FromApi() + (_liamdaGR * (1 / U_Value));
        }

        /// <summary>
        /// Returns _liamdaGR divided by the surface's U-value, the same term Get_dt adds, without
        /// any thickness; for example _liamdaGR 2.0 and U 0.4 give 5.0.
        /// </summary>
        private double Get_dw(agaEnergyAnalysisSurface sur)
        {
            double U_value = GetUvalue(sur);
            return _liamdaGR * (1 / U_value);
        }

        /// <summary>
        /// Uses the below-ground perimeter rule of GetP.
        /// </summary>
        private double GetBprim(agaEnergyAnalysisSurface sur)
        {
            return GetBprim(sur, true);
        }
        /// <summary>
        /// Net area in square metres divided by half the perimeter from GetP; for example 100 m²
        /// with a 40 m perimeter gives 100 / 20 = 5.
        /// </summary>
        private double GetBprim(agaEnergyAnalysisSurface sur, bool undeground)
        {
            double P = GetP(sur, undeground);
            return sur.AreaNetto.DUT_SQUARE_METERS_FromApi() / (0.5 * P);
        }

        /// <summary>
        /// Same as GetP with the below-ground rule.
        /// </summary>
        private double GetP(agaEnergyAnalysisSurface sur)
        {
            return GetP(sur, true);
        }
        /// <summary>
        /// Adds up the Width of the qualifying surfaces in the same space as the perimeter, then
        /// converts the sum to metres.
        /// </summary>
        private double GetP(agaEnergyAnalysisSurface sur, bool undeground)
        {
            double P = 0;
            if (undeground)
            {
                //obvodove steny
                foreach (var item in sur.EnergySpace.Surfaces
                    .Where(item => item.EnergyElement.Type == gbXMLSurfaceType.UndergroundWall)
                    .Select(item => new { item }))

                {
                    // Below ground only underground walls with exposure "U" add to the perimeter.
                    if (item.item.Exposure == "U")//obvodove steny v zemi
                    {
                        P += item.item.Width;
                    }
                }

            }
            else
            {
                //obvodove steny
                foreach (var item in sur.EnergySpace.Surfaces
                    .Select(item => new { item }))

                {
                    // Above ground every wall with exposure "E" counts, and underground ones
                    // are left out.
                    if (item.item.Exposure == "E" && item.item.Type == "W") //obvodove steny nezapoctej steny v zemi
                    {
                        P += item.item.Width;
                    }
                }
            }

            // When no surface qualifies (sum under 0.001 before conversion), the perimeter of the
            // surface's own first polyloop is used instead.
            if (Math.Abs(P) < 0.001)
            {
                P = sur.EnergyElement.GetPolyloops().FirstOrDefault().GetPerimeter();
            }

            return P.DUT_METERS_FromApi();
        }

        /// <summary>
        /// Sets k, Cm and Am on the element, choosing the internal or external k parameter of the
        /// originating element's type from the element's Type, Orientation and Exposure codes.
        /// </summary>
        private void CalculateCm(SpatialElement room, ref agaDataBase baseElement)
        {

            // Any exception ends the method without rethrowing, leaving whatever fields were
            // already written.
            try
            {
                // Elements of this kind are left unchanged.
                if (baseElement is agaEnergyAnalysisAdditionalObject)
                {
                    return; //neny to volny objekt
                }

                double k = 0;
                //nalezeni typu
                var el = baseElement.OriginatingElement;
                // Without an originating element or its type, nothing is written and any earlier
                // k, Cm and Am stay.
                if (el != null)
                {
                    var elType = el.GetObjectTypeAsElement();
                    if (elType != null)
                    {
                        switch (baseElement.Type)
                        {
                            // Floors take ki for orientation "T" and ke for "B"; any other
                            // orientation leaves k at 0.
                            case "F":
                                if (baseElement.Orientation == "T")
                                {
                                    k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ki_ParameterName);
                                }
                                else if (baseElement.Orientation == "B")
                                {
                                    k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ke_ParameterName);
                                }
                                break;
                            // Code "R" always takes ki.
                            case "R":
                                k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ki_ParameterName);
                                break;
                            // Walls exposed "E" or "U" take ki, interior walls ("I") go through
                            // the neighbour test below, and other exposures leave k at 0.
                            case "W":
                                if (baseElement.Exposure == "E" || baseElement.Exposure == "U")
                                {
                                    k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ki_ParameterName);
                                }
                                else if (baseElement.Exposure == "I")
                                {
                                    if (baseElement is agaEnergyAnalysisSurface surface)
                                    {
                                        // Only interior surfaces that come from a Wall are tested;
                                        // otherwise the method returns before k, Cm and Am are
                                        // written.
                                        if (!(el is Wall w)) return; //neni to vnitrni stena

                                        var direction = w.Orientation.Normalize();
                                        bool noFlip = false; //pouzije se pruchozi vyredek pro pak reverzni smer ke statnim castem
                                        var polyloop = surface.EnergyElement.GetPolyloops().FirstOrDefault();

                                        double width = w.Width;
                                        // The probe point lies one wall thickness from the first
                                        // polyloop's centroid along the wall's orientation, so it
                                        // lands in the room or space on that side.
                                        var pointToTest = polyloop.Centroid + direction * width;

                                        var phase = el.GetPhase();
                                        SpatialElement newRoom = GetSpatialElementAtPoint(pointToTest, phase);
                                        // If nothing is found on that side, the opposite side is
                                        // probed and noFlip records that the reverse direction was
                                        // used.
                                        if (newRoom == null)
                                        {
                                            pointToTest = polyloop.Centroid + direction * width * -1;
                                            newRoom = GetSpatialElementAtPoint(pointToTest, phase);
                                            noFlip = true;
                                        }

                                        // With a hit on the first side, finding the current room
                                        // gives ke and finding ToRoomSpatialElement gives ki. With
                                        // a hit only on the reverse side and a known
                                        // ToRoomSpatialElement, the roles swap: that neighbour
                                        // gives ke and the current room gives ki. Without
                                        // ToRoomSpatialElement the current room gives ke, and any
                                        // other room leaves k at 0.
                                        if (newRoom != null)
                                        {
                                            if (noFlip && baseElement.ToRoomSpatialElement != null)
                                            {
                                                if (newRoom.UniqueId == baseElement.ToRoomSpatialElement.UniqueId)
                                                { //souhlasi smer 
                                                    k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ke_ParameterName);
                                                }
                                                else if (newRoom.UniqueId == room.UniqueId)
                                                {
                                                    k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ki_ParameterName);
                                                }
                                            }
                                            else if (newRoom.UniqueId == room.UniqueId)
                                            {
                                                k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ke_ParameterName);
                                            }
                                            else if (baseElement.ToRoomSpatialElement != null && newRoom.UniqueId == baseElement.ToRoomSpatialElement.UniqueId)
                                            {
                                                k = elType.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.ki_ParameterName);
                                            }
                                        }
                                    }
                                }
                                break;

                        }

                        // k and Cm are written for every case that reaches here, including k = 0
                        // for unmatched codes, while Am is written only for non-zero k because the
                        // formula divides by k². Cm²/(area·k²) reduces to the area: k 0.5 on 12 m²
                        // gives Cm 6 and Am 36 / (12 × 0.25) = 12.
                        var area = baseElement.AreaNetto.DUT_SQUARE_METERS_FromApi();
                        baseElement.k = k;
                        baseElement.Cm = k * area;
                        if (Math.Abs(k) > 0.0001)
                        {
                            baseElement.Am = Math.Pow(baseElement.Cm, 2) / (area * Math.Pow(k, 2));
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Looks up the MEP space at the point when the application supports MEP, otherwise the
        /// room, in the given phase; returns null when none is found or the lookup throws.
        /// </summary>
        private SpatialElement GetSpatialElementAtPoint(XYZ point, Phase phase)
        {
            try
            {
                SpatialElement element = null;
                if (GlobalErrorHandler.IsApplicationMepSupported(_uiApp.Application))
                {
                    element = _document.GetSpaceAtPoint(point, phase); //uz se netestuje type
                }
                else
                {
                    element = _document.GetRoomAtPoint(point, phase); // pouze location in room
                }
                return element;
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        /// <summary>
        /// Multiplies the element's existing Hel and Hpsi by one temperature difference; for
        /// example Hel 50 with a 20 °C room and a -12 °C outdoor value gives Pel 50 × 32 = 1600.
        /// </summary>
        private void CalculateP(SpatialElement room, ref agaDataBase baseElement)
        {
            //vypocita teplotni rozdily relativne ku TetaETcelC, aplikuje BN 732040-4 Oprava 1
            double teta_it = GetTemperatureDiference_2spaceElement_or_teta_et_Celcius(room, baseElement);

            baseElement.Pel = baseElement.Hel * teta_it;
            baseElement.Ppsi = baseElement.Hpsi * teta_it;
        }

        /// <summary>
        /// Room temperature minus _teta_et_Celcius when the element has no ToRoomSpatialElement,
        /// otherwise minus that neighbour's temperature; the result is negative when the other side
        /// is warmer, making Pel and Ppsi negative too.
        /// </summary>
        private double GetTemperatureDiference_2spaceElement_or_teta_et_Celcius(SpatialElement se, agaDataBase baseElement)
        {
            double teta_it = GetTetaCelcius(se);
            double result = 0;
            if (baseElement.ToRoomSpatialElement == null)
            {
                result = teta_it - _teta_et_Celcius;//rozdil vuci venkovni teplote
            }
            else
            {
                double teta_it_next = GetTetaCelcius(baseElement.ToRoomSpatialElement);
                result = teta_it - teta_it_next; //rozdil vuci sousednim mistnostem, zatim umi jen jednu bud nalevo nebo napravo od konstrukce
            }
            return result;
        }

        /// <summary>
        /// Reads the room temperature by _tetaCalculationMethod: HVACTemperature converts the
        /// parameter value through DUT_CELSIUS_FromApi, Numeric uses the stored number as is, and
        /// any other method returns 0.
        /// </summary>
        private double GetTetaCelcius(SpatialElement element)
        {
            double result = 0;
            switch (_tetaCalculationMethod)
            {
                case TetaCalculationMethodEnum.HVACTemperature:
                    result = element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Teta_it_ParameterName).DUT_CELSIUS_FromApi(); // in celsium => DUT_GENERAL_TEMPERATURE_CELSIUS_api_convertion_constant
                    break;

                case TetaCalculationMethodEnum.Numeric:
                    result = element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.InternalTemperatureNumeric_ParameterName);// in celsium => DUT_GENERAL_TEMPERATURE_CELSIUS_api_convertion_constant
                    break;
            }

            return result;
        }

        /// <summary>
        /// Same choice as the overload above, but for any element and a caller-supplied parameter
        /// name.
        /// </summary>
        private double GetTetaCelcius(Element element, string parameterName)
        {
            double result = 0;
            switch (_tetaCalculationMethod)
            {
                case TetaCalculationMethodEnum.HVACTemperature:
                    result = element.GetParameterValueAsDoubleNotNullable(parameterName).DUT_CELSIUS_FromApi(); // in celsium => DUT_GENERAL_TEMPERATURE_CELSIUS_api_convertion_constant
                    break;

                case TetaCalculationMethodEnum.Numeric:
                    result = element.GetParameterValueAsDoubleNotNullable(parameterName);// in celsium => DUT_GENERAL_TEMPERATURE_CELSIUS_api_convertion_constant
                    break;
            }

            return result;
        }
    }
}
