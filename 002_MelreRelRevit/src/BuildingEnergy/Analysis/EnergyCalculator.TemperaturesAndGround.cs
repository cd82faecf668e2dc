/*
 * Derives room-level heating figures and ground heat-transfer terms for an energy calculation over
 * Revit rooms and analysis surfaces. Several methods read values from element parameters and write
 * results back into those parameters or into the shared data objects (agaEnergyAnalysisSpace,
 * agaDataBase). They draw on class-wide climate and schedule fields such as _tetaEMCelcius,
 * _liamdaGR, _delta, _m and the usage day and hour counts, which must be set before they are
 * called. For a ground surface, CalculateHgWall or CalculateHgFloorWithWalls fills Hg, Hge and
 * Hgi. CalculateQg then turns those into a monthly ground energy split into weekdays and weekends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using MelreRel.ElementUtils;
using MelreRel.Geometry;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Revit.UnitUtilities;

namespace MelreRel.Revit.BuildingEnergy.Analysis {

    public partial class EnergyCalculator {

        #region Energy.Analysis.EnergyCalculator

        #region Private Methods

        /// <summary>
        /// Picks the room whose ceiling is highest, taken as its location point Z plus its room
        /// height parameter. A room at Z 3 with height 2.8 ranks above one at Z 0 with height 4.
        /// </summary>
        private void SetMaximumElevationSpatialElements() {
            var maxLevel = _spatialElements
                .Select(item => new { element = item })
                .Select(d => new { d, lp = d.element.GetLocationPointPoint() })
                .Select(d => new { d, heigth = d.d.element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.ROOM_HEIGHT) })
                .Select(d => new { d, ceiling = d.d.lp.Z + d.heigth })
                .OrderByDescending(d => d.ceiling)
                .Select(d => new { item = d.d.d.d.element, Z = d.d.d.lp.Z, height =d.d.heigth, ceiling = d.ceiling })
                .FirstOrDefault().ceiling;

            // Only the cached field holds meters; the project parameter on the next lines receives
            // the raw internal value.
            _MaximumElevation = UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(maxLevel);

            Parameter p = _document.ProjectInformation.GetParameter(EnergyParametersConstantsBE.MaximumElevation_ParameterName);

            if (p != null) p.Set(maxLevel);

            // Regenerates so that the project information change is visible to later reads in the
            // same transaction.
            _document.RegenerateDocument();
        }

        /// <summary>
        /// Resolves each analysis space to the element its CADObjectUniqueId points to and keeps
        /// those whose UniqueId equals the room's.
        /// </summary>
        private EnergyAnalysisSpace GetSpace(Room room) {
            IEnumerable<EnergyAnalysisSpace> matches = _spaces
                .Select(item => new { item, rm = CollectorUtils.GetElement(_document, item.CADObjectUniqueId) })
                .Where(d => d.rm.UniqueId == room.UniqueId)
                .Select(d => d.item);

            // Returns a space only when exactly one matches; no match or several matches both give
            // null.
            if (matches.Count() == 1) return matches.First();

            return null;
        }

        /// <summary>
        /// Prh is passed by reference to space.Prh itself, so both assignments in the overload
        /// below write the same field.
        /// </summary>
        private void CalculatePrh(ref agaEnergyAnalysisSpace space) {
            CalculatePrh(ref space, ref space.Prh, space.Fi_gain);
        }

        /// <summary>
        /// Prh is the heat load Ph plus a surcharge of _krh per square meter of floor, counted only
        /// when the room is heated. Any exception is swallowed, and then Prh and the parameters
        /// keep whatever was written before the failure.
        /// </summary>
        private void CalculatePrh(ref agaEnergyAnalysisSpace space, ref double Prh, double spaceFi_gain) {
            try {
                SpatialElement spatialElement = space.SpatialElement;

                double Ph = space.Ph;

                #region Ph filter

                // Converted to internal units up front because the heating-load branch below
                // writes it straight to a Revit parameter.
                double Ph_1e = UnitsToApiConversionExtensionMethods.DUT_WATTS_ToApi(Ph);

                #endregion Ph filter

                #region add surfaces Q

                double surfaceQT = 0;

                if (Get_HeatedSpace(spatialElement)) {
                    surfaceQT = UnitsFromApiConversionExtensionMethods
                        .DUT_SQUARE_METERS_FromApi(spatialElement.GetParameterValueAsDoubleNotNullable(BuiltInParameter.ROOM_AREA)); //m2
                }

                #endregion add surfaces Q

                #region Prh formula

                // With Ph 2000, a heated area of 50 m² and _krh 10, Prh_temp is 2000 + 500 = 2500.
                double Prh_temp = (Ph + (surfaceQT * _krh));
                Prh = Prh_temp;
                space.Prh = Prh_temp;

                #endregion Prh formula

                #region write Prh

                double Prh_1e = UnitsToApiConversionExtensionMethods.DUT_WATTS_ToApi(Prh_temp);
                spatialElement.SetParameterValue(EnergyParametersConstantsBE.Prh_ParameterName, Prh_1e);

                #endregion write Prh value

                // In cooling mode the cooling load is set to the negated sum of Ph and
                // space.Fi_gain. Otherwise the heating load receives Ph alone, without the area
                // surcharge.
                if (CoolingP) {
                    #region write spaceFi_gain

                    double spaceFi_gain_1e = UnitsToApiConversionExtensionMethods.DUT_WATTS_ToApi((Ph + space.Fi_gain) * -1);

                    spatialElement.SetParameterValue(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM, spaceFi_gain_1e);

                    #endregion write spaceFi_gain value
                } else {
                    #region write heating value

                    spatialElement.SetParameterValue(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM, Ph_1e);

                    #endregion write heating value
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Correction factor built as one plus the orientation, wind and height increments. With
        /// 0.05, 0.1 and 0 it gives 1.15.
        /// </summary>
        private double GetK1(SpatialElement se, agaDataBase baseElement) {
            try {
                double dKo = GetDKo(baseElement.Orientation); // @  phi : I.1
                double dKW = GetDKw(se); // @ phi : I.2
                double dKh = se.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Delta_kh_ParameterName);

                return 1.0 + dKo + dKW + dKh;
            }
            catch (Exception) {
            }

            // On exception this gives 0, not the neutral factor 1.
            return 0;
        }

        /// <summary>
        /// Weekday setpoint minus weekend setpoint of the element. For 20 °C and 16 °C it returns
        /// 4, and it returns 0 if reading either value throws.
        /// </summary>
        private double GetDelta_Teta_itwe_Celcius(SpatialElement element) {
            try {
                double tetaIC_WD = GetTetaCelcius(element);
                double tetaIC_WE = GetTetaCelcius(element, EnergyParametersConstantsBE.Teta_itwe_ParameterName);

                return tetaIC_WD - tetaIC_WE;
            }
            catch (Exception) {
            }

            return 0;
        }

        #region BuildingEnergy - SIA compact

        /// <summary>
        /// Chooses the effective indoor temperatures for weekdays and weekends from the room time
        /// constant τ. aredCalc is 1 when the lower or upper limit test decides the case and 0 when
        /// neither does.
        /// </summary>
        private void GetSpaceElementTeta_it_Parameters_ISO(ref agaEnergyAnalysisSpace space, ref double θit_WD, ref double θit_WE) {
            #region init

            SpatialElement se = space.SpatialElement;
            θit_WD = 0.0;
            θit_WE = 0.0;

            double tetaIC_WD = GetTetaCelcius(se);                                     // schedule : ND - P.1
            double tetaIC_WE = GetTetaCelcius(se, EnergyParametersConstantsBE.Teta_itwe_ParameterName);

            int aredCalc = 1;

            // Hour-weighted mean over the 168 hours of a week. Heated hours count at the setpoint
            // and the other hours at the setpoint minus the setback. With 5 days of 14 h at 20 °C
            // (setback 4) and 2 days of 10 h at 18 °C (setback 4): (1400 + 800 + 360 + 392) / 168
            // ≈ 17.6 °C.
            double θitISO = (_UsageDaysPerWeek * _DailyHeatingHours * tetaIC_WD + _UsageDaysPerWeek * (24 - _DailyHeatingHours) * (tetaIC_WD - _Delta_Teta_ihwd_Celcius) +
                            (7 - _UsageDaysPerWeek) * _DailyHeatingHoursWeekend * tetaIC_WE + (7 - _UsageDaysPerWeek) * (24 - _DailyHeatingHoursWeekend) * (tetaIC_WE - _Delta_Teta_ihwe_Celcius)) / 168;

            double τ = space.tau;

            #endregion init

            bool decided = false;

            // With 14 daily hours and 5 usage days the lower limits are 2 h and 9.6 h. With seven
            // usage days the weekend limit is 0, so this test passes only through the setback rule
            // unless τ is negative.
            double lowerDayLimit = 0.2 * (24 - _DailyHeatingHours),
                   lowerWeekendLimit = 0.2 * (7 - _UsageDaysPerWeek) * 24;

            // A light room (τ below both limits) or a setback under 3 K gives both outputs the
            // weekly mean.
            if ((τ < lowerDayLimit && τ < lowerWeekendLimit) || _Delta_Teta_ihwd_Celcius < 3) {
                θit_WD = θitISO;
                θit_WE = θitISO;

                decided = true;
            } else {
                // With the same schedule the upper limits are 30 h and 144 h.
                double upperDayLimit = 3 * (24 - _DailyHeatingHours),
                      upperWeekendLimit = 3 * (7 - _UsageDaysPerWeek) * 24;

                // A heavy room (τ above both limits) gives both outputs the weekday setpoint,
                // including the weekend one.
                if (τ > upperDayLimit && τ > upperWeekendLimit) {
                    θit_WD = tetaIC_WD;
                    θit_WE = tetaIC_WD;

                    decided = true;
                }
            }

            // Between the limits both outputs also take the weekday setpoint, and aredCalc is set
            // to 0 to mark that no limit rule decided the case.
            if (!decided) {
                θit_WD = tetaIC_WD;
                θit_WE = tetaIC_WD;
                aredCalc = 0;
            }

            space.aredCalc = aredCalc;
        }

        /// <summary>
        /// With a neighbouring room the difference is taken against that room's temperature;
        /// otherwise against the outdoor monthly value. The weekday result subtracts the
        /// neighbour's weekday setpoint and the weekend result its weekend setpoint. On exception
        /// the ref outputs keep what the caller passed in.
        /// </summary>
        private void GetTemperatureDiferenceTetaEMN1(agaDataBase baseElement, double θit_WD, double θit_WE, ref double td_θit_WD, ref double td_θit_WE) {
            try {
                if (baseElement.ToRoomSpatialElement != null) {
                    Element ele = baseElement.ToRoomSpatialElement;

                    double tetaIC_WD = GetTetaCelcius(ele, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
                    double tetaIC_WE = GetTetaCelcius(ele, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);

                    td_θit_WD = θit_WD - tetaIC_WD; // Delta_teta_it,WD_C
                    td_θit_WE = θit_WE - tetaIC_WE; // Delta_teta_it,WE_C
                } else {
                    td_θit_WD = θit_WD - _tetaEMNCelcius; // Delta_teta_it,WD_C
                    td_θit_WE = θit_WE - _tetaEMNCelcius; // Delta_teta_it,WE_C
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Same scheme as the method above, but with no neighbouring room the reference is
        /// _teta_et_Celcius instead of the monthly outdoor value. On exception the ref outputs keep
        /// the caller's values.
        /// </summary>
        private void GetTemperatureDiference_teta_et_Celcius(agaDataBase baseElement, double θit_WD, double θit_WE, ref double td_θit_WD, ref double td_θit_WE) {
            try {
                if (baseElement.ToRoomSpatialElement != null) {
                    Element ele = baseElement.ToRoomSpatialElement;

                    double tetaIC_WD = GetTetaCelcius(ele, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
                    double tetaIC_WE = GetTetaCelcius(ele, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);

                    td_θit_WD = θit_WD - tetaIC_WD; // Delta_teta_it,WD_C
                    td_θit_WE = θit_WE - tetaIC_WE; // Delta_teta_it,WE_C
                } else {
                    td_θit_WD = θit_WD - _teta_et_Celcius; // Delta_teta_it,WD_C
                    td_θit_WE = θit_WE - _teta_et_Celcius; // Delta_teta_it,WE_C
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Indoor temperature minus the outdoor monthly value, for example 20 − 5 = 15. The
        /// overloads below read the indoor value from a named parameter or the default setpoint
        /// instead, and each returns 0 on exception.
        /// </summary>
        private double GetTemperatureDiferenceTetaEMN(double tetaIc) {
            try {
                return tetaIc - _tetaEMNCelcius;
            }
            catch (Exception) {
            }

            return 0;
        }

        private double GetTemperatureDiferenceTetaEMN(SpatialElement se, string parameterName) {
            try {
                return GetTetaCelcius(se, parameterName) - _tetaEMNCelcius;
            }
            catch (Exception) {
            }

            return 0;
        }

        /// <summary>
        /// Unlike its neighbours this overload subtracts _tetaEMCelcius rather than
        /// _tetaEMNCelcius.
        /// </summary>
        private double GetTemperatureDiferenceTetaEM(SpatialElement se) {
            try {
                return GetTetaCelcius(se) - _tetaEMCelcius;
            }
            catch (Exception) {
            }

            return 0;
        }

        private double GetTemperatureDiferenceTetaEMN(SpatialElement se) {
            try {
                return GetTetaCelcius(se) - _tetaEMNCelcius;
            }
            catch (Exception) {
            }

            return 0;
        }

        /// <summary>
        /// Expects Hg, Hgi and Hge to be filled already by one of the Hg calculations below.
        /// </summary>
        private void CalculateQg(SpatialElement se, ref agaDataBase baseElement) {
            double Hg = baseElement.Hg;
            double Hgi = baseElement.Hgi;
            double Hge = baseElement.Hge;

            double beta = GetBeta(baseElement);
            double tetaIc = GetTetaCelcius(se, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);

            // The steady term Hg·(θi − θe,m) is reduced by the indoor amplitude term and increased
            // by the outdoor amplitude term. The outdoor term is shifted by β months relative to
            // month _m. The result is scaled by weekday days × 24 h × 10⁻³, which gives kWh when
            // the H values are in W/K.
            double Qg = ((Hg * (tetaIc - _tetaEMCelcius))
                         - (Hgi * _tetaIMCelcius * System.Math.Cos(2 * System.Math.PI * ((_m - 1) / 12)))
                         + (Hge * _tetaEMDCelcius * System.Math.Cos(2 * System.Math.PI * ((_m - 1 - beta) / 12))))
                         * _UsageDaysPerMonth * 24 * System.Math.Pow(10, -3);

            // The weekend portion repeats the formula with the weekend setpoint and weekend day
            // count, so the two parts add up to the monthly Qg.
            tetaIc = GetTetaCelcius(se, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);

            double QgWE = ((Hg * (tetaIc - _tetaEMCelcius))
                           - (Hgi * _tetaIMCelcius * System.Math.Cos(2 * System.Math.PI * ((_m - 1) / 12)))
                           + (Hge * _tetaEMDCelcius * System.Math.Cos(2 * System.Math.PI * ((_m - 1 - beta) / 12))))
                           * _WeekendDaysPerMonth * 24 * System.Math.Pow(10, -3);

            baseElement.Qg = Qg + QgWE;

            baseElement.Qg_wd = Qg;
            baseElement.Qg_we = QgWE;
        }

        /// <summary>
        /// Phase shift in months for the ground amplitude term. Interior floors give 1. Raised
        /// floors give 1 for OnGround or OnGroundHorizontal and 2 for OnGroundBoth. Every other
        /// case, including an exception, gives 0.
        /// </summary>
        private double GetBeta(agaDataBase baseElement) {
            double beta = 0;

            try {
                agaEnergyAnalysisSurface sur = baseElement as agaEnergyAnalysisSurface;

                if (sur != null) {
                    EnergyAnalysisSurface surf = sur.EnergyElement;

                    if (surf != null) {
                        if (surf.SurfaceType == EnergyAnalysisSurfaceType.Floor)
                            if (surf.Type == gbXMLSurfaceType.InteriorFloor) return 1;
                            else
                            if (surf.Type == gbXMLSurfaceType.RaisedFloor) {
                            switch (GetHgFloorAlgorithm(sur)) {
                                case GroundCalculationAlgorithmEnum.OnGround: return 1;

                                case GroundCalculationAlgorithmEnum.OnGroundHorizontal: return 1;

                                case GroundCalculationAlgorithmEnum.OnGroundBoth: return 2;
                            }
                        }
                    }
                }

                return beta;
            }
            catch (Exception) {
            }

            return 0;
        }

        #endregion BuildingEnergy - SIA compact

        #endregion Private Methods

        #region hij_g calculations methods

        /// <summary>
        /// Ground coefficients for a buried wall; baseElement is expected to be an
        /// agaEnergyAnalysisSurface. The steady transmittance Uo depends on the buried height h,
        /// the overburden dt and the equivalent wall thickness dw.
        /// </summary>
        private void CalculateHgWall(ref agaDataBase baseElement) {
            agaEnergyAnalysisSurface surf = baseElement as agaEnergyAnalysisSurface;

            // the thickness of overburden on the ground floor
            double dt = Get_dt(surf);

            // the equivalent thickness of walls
            double dw = Get_dw(surf);

            // the height from the ground level
            double h = UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(surf.Height);

            //-----------------------------------------

            double Uo = (2 * _liamdaGR) / (Math.PI * h) * (1 + (0.5 * dt) / (dt + h)) * (Math.Log((h / dw) + 1));

            baseElement.U = Uo;
            baseElement.dt = dt;
            baseElement.dw = dw;

            double Fs = UnitsFromApiConversionExtensionMethods.DUT_SQUARE_METERS_FromApi(surf.AreaNetto);

            //-----------------------------------------

            baseElement.Hg = Fs * Uo;

            // The surface Width stands in for the exposed perimeter P used by the two periodic
            // coefficients.
            double P = UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(baseElement.Width);

            baseElement.P = P;

            // Hge grows with 1 − e^(−h/δ), so a deeper wall carries more of the outdoor periodic
            // variation, up to its value at large h.
            baseElement.Hge = 0.37 * P * _liamdaGR * (2 * (1 - Math.Pow(Math.E, -1 * (h / _delta)))
                                    * Math.Log((_delta / dw) + 1));

            baseElement.Hgi = h * P * (_liamdaGR / dw) * Math.Sqrt(2 / (Math.Pow(1 + (_delta / dw), 2) + 1));

            // Pg is the mean ground power: Hg times the difference between the indoor setpoint and
            // the monthly outdoor value, plus the outdoor amplitude contribution.
            double tetaIC = GetTetaCelcius(surf.EnergySpace.SpatialElement);
            baseElement.Pg = (baseElement.Hg * (tetaIC - _tetaEMCelcius)) + (baseElement.Hge * _tetaEMDCelcius);
        }

        /// <summary>
        /// Ground coefficients for a floor below ground level, using the characteristic dimension
        /// Bprim. Here dt takes the place of the wall thickness dw.
        /// </summary>
        private void CalculateHgFloorWithWalls(ref agaDataBase baseElement) {
            agaEnergyAnalysisSurface surf = baseElement as agaEnergyAnalysisSurface;

            // Bprim :Perimetre du plancher-sol selon la norme SIA 380/1

            double Bprim = GetBprim(surf);

            // the thickness of overburden on the ground floor
            double dt = Get_dt(surf);

            // h1 : hauteur de terre en site sur la paroi verticale

            double GroundElevation = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(_document.ProjectInformation,
                                            EnergyParametersConstantsBE.GroundElevation_ParameterName);

            double elevationFromLevel = LevelUtils.Level(surf.OriginatingElement).Elevation;

            double h_Offest_From_Level = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(surf.OriginatingElement,
                                              BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

            // Depth of the floor below ground, in meters. With ground at 0, a level at −3 m and no
            // offset, h is 3 m. A floor above ground gives a negative h.
            double h = UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(GroundElevation - (elevationFromLevel + h_Offest_From_Level));

            // Uo uses the characteristic dimension Bprim, the buried depth h and dt:
            // 2λ/(πB' + dt + 0.5h) · ln(πB'/(dt + 0.5h) + 1).
            double Uo = ((2 * _liamdaGR) / ((Math.PI * Bprim) + dt + (0.5 * h))) * Math.Log((Math.PI * Bprim) / (dt + 0.5 * h) + 1);

            baseElement.U = Uo;
            baseElement.dt = dt;

            double Fs = UnitsFromApiConversionExtensionMethods.DUT_SQUARE_METERS_FromApi(surf.AreaNetto);

            baseElement.Hg = Fs * Uo;

            double P = GetP(surf);

            baseElement.P = P;

            // Unlike the wall case, the edge term decays as e^(−h/δ) alone, so a deeper floor gets
            // less outdoor periodic exchange.
            baseElement.Hge = 0.37 * P * _liamdaGR * ((Math.Pow(Math.E, -1 * (h / _delta)))
                                    * Math.Log((_delta / dt) + 1));

            // The internal periodic term scales with the floor area Fs rather than with h·P as for
            // walls.
            baseElement.Hgi = Fs * (_liamdaGR / dt) * Math.Sqrt(2 / (Math.Pow(1 + (_delta / dt), 2) + 1));

            double tetaIC = GetTetaCelcius(surf.EnergySpace.SpatialElement);
            baseElement.Pg = (baseElement.Hg * (tetaIC - _tetaEMCelcius)) + (baseElement.Hge * _tetaEMDCelcius);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// The four length getters convert their parameter to meters, while the two conductivity
        /// getters below return the raw parameter value.
        /// </summary>
        private static double GetDv(Element element) {
            return UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Dv_ParameterName));
        }

        private static double GetDh(Element element) {
            return UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Dh_ParameterName));
        }

        private static double Get_d_v(Element element) {
            return UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.d_v_ParameterName));
        }

        private static double Get_d_h(Element element) {
            return UnitsFromApiConversionExtensionMethods.DUT_METERS_FromApi(element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.d_h_ParameterName));
        }

        private static double GetLiamda_h(Element element) {
            return element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Liamda_h_ParameterName);
        }

        private static double GetLiamda_v(Element element) {
            return element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Liamda_v_ParameterName);
        }

        /// <summary>
        /// Floor transmittance from Bprim and dt. With λ 2, B′ 5 and dt 1: 4 / 16.71 × ln 16.71 ≈
        /// 0.674. When dt reaches Bprim the simpler form λ / (0.457·B′ + dt) replaces it.
        /// </summary>
        private double GetUo(double Bprim, double dt) {
            double Uo = (2 * _liamdaGR) / ((Math.PI * Bprim) + dt) * Math.Log(Math.PI * Bprim / dt + 1);

            if (dt >= Bprim) Uo = _liamdaGR / ((0.457 * Bprim) + dt);

            return Uo;
        }

        /// <summary>
        /// Edge correction for horizontal edge insulation of width Dh. d_hPrim is the extra
        /// equivalent thickness, (d/λh − d/λg)·λg. A positive d_hPrim makes the second logarithm
        /// smaller and the result negative, which lowers the loss. Both ref outputs are
        /// overwritten.
        /// </summary>
        private double GetDeltaPsiHorizontal(Element element, double dt, ref double Dh, ref double d_hPrim) {
            Dh = GetDh(element);

            double d_h = Get_d_h(element);
            double liamda_h = GetLiamda_h(element);

            double temp1 = (d_h / liamda_h) - (d_h / _liamdaGR);

            d_hPrim = temp1 * _liamdaGR;

            return -(_liamdaGR / Math.PI) * ((Math.Log((Dh / dt) + 1)) - (Math.Log((Dh / (dt + d_hPrim)) + 1)));
        }

        /// <summary>
        /// Vertical variant of the same correction: the insulation depth Dv enters as 2·Dv inside
        /// both logarithms.
        /// </summary>
        private double GetDeltaPsiVertical(Element element, double dt, ref double Dv, ref double d_vPrim) {
            Dv = GetDv(element);
            double d_v = Get_d_v(element);
            double liamda_v = GetLiamda_v(element);
            double temp1 = (d_v / liamda_v) - (d_v / _liamdaGR);

            d_vPrim = temp1 * _liamdaGR;

            return -(_liamdaGR / Math.PI) * ((Math.Log((2 * Dv / dt) + 1)) - (Math.Log((2 * Dv / (dt + d_vPrim)) + 1)));
        }

        /// <summary>
        /// Delegates to the two-argument overload with true.
        /// </summary>
        private double Get_dt(agaEnergyAnalysisSurface sur) {
            return Get_dt(sur, true);
        }

        #endregion Helper methods

        #endregion Energy.Analysis.EnergyCalculator
    }
}
