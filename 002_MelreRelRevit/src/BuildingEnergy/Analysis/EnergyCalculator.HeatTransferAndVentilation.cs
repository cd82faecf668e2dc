/*
 * Computes heat transfer and ventilation quantities for each space of a Revit energy analysis and
 * writes them back to the space's parameters. At element level, CalculateEnergy sets U, Hel and
 * Hpsi from type and instance parameters and then runs the ground, P and heat capacity steps. At
 * space level, SetHev, SetHnv, SetHin and SetHde each derive a coefficient from the space's
 * parameters and turn it into a P value using the temperature difference to _teta_et_Celcius.
 * CalculateAndSetPh sums those P values with the element totals, and SetTau and SetEta_gn derive
 * the time constant and the gain utilization factors. Most methods catch every exception and
 * return 0.0 or keep the values set so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using MelreRel.ElementExtentions;
using MelreRel.ElementUtils;
using MelreRel.Geometry;
using MelreRel.GlobalConstants.Common;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.UnitUtilities;
using MelreRel.Utilities;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using static MelreRel.Revit.UnitUtilities.UnitsFromApiConversionExtensionMethods;
using static MelreRel.Revit.UnitUtilities.UnitsToApiConversionExtensionMethods;

namespace MelreRel.Revit.BuildingEnergy.Analysis
    {
    public partial class EnergyCalculator
        {
        #region Gain

        /// <summary>
        /// Derives alphaH first because all three calls below reuse it, then repeats the same
        /// pattern for the base, _wd and _we variants: compute gama, store it on the space and in
        /// its parameter, derive the heating and cooling factors, and write both. If anything
        /// throws, the remaining variants are skipped and the values already written stay.
        /// </summary>
        private void SetEta_gn(ref agaEnergyAnalysisSpace space)
            {
            #region
            try
                {
                var se = space.SpatialElement;
                var alphaH = GetAlpha(space);
                space.alphaH = alphaH; SetParameterDouble(se, EnergyParametersConstantsBE.alphaH_ParameterName, space.alphaH);

                var gama = GetGama(space);
                space.gama = gama;
                SetParameterDouble(se, EnergyParametersConstantsBE.gama_ParameterName, space.gama);
                // The two eta fields are passed by ref, so this overload writes its results
                // straight into the space.
                SetEta_gn(ref space, gama, alphaH, ref space.eta_gnH, ref space.eta_gnC);
                SetParameterDouble(se, EnergyParametersConstantsBE.EtaGnh_ParameterName, space.eta_gnH);
                SetParameterDouble(se, EnergyParametersConstantsBE.EtaGnc_ParameterName, space.eta_gnC);

                gama = GetGama_wd(space);
                space.gama_wd = gama;
                SetParameterDouble(se, EnergyParametersConstantsBE.gama_wd_ParameterName, space.gama_wd);
                SetEta_gn(ref space, gama, alphaH, ref space.eta_gnH_wd, ref space.eta_gnC_wd);
                SetParameterDouble(se, EnergyParametersConstantsBE.EtaGnh_wd_ParameterName, space.eta_gnH_wd);
                SetParameterDouble(se, EnergyParametersConstantsBE.EtaGnc_wd_ParameterName, space.eta_gnC_wd);

                gama = GetGama_we(space);
                space.gama_we = gama;
                SetParameterDouble(se, EnergyParametersConstantsBE.gama_we_ParameterName, space.gama_we);
                SetEta_gn(ref space, gama, alphaH, ref space.eta_gnH_we, ref space.eta_gnC_we);
                SetParameterDouble(se, EnergyParametersConstantsBE.EtaGnh_we_ParameterName, space.eta_gnH_we);
                SetParameterDouble(se, EnergyParametersConstantsBE.EtaGnc_we_ParameterName, space.eta_gnC_we);
                }
            catch (Exception)
                {
                }
            #endregion

            }
        /// <summary>
        /// Worked example with alpha = 1. If gama = 2, then eta_gnH = (1−2)/(1−4) = 1/3 and eta_gnC
        /// = (1−0.5)/(1−0.25) = 2/3. If gama = 1, both factors are 1/2. If gama = −2, eta_gnH =
        /// −0.5 and eta_gnC = 1.
        /// </summary>
        private void SetEta_gn(ref agaEnergyAnalysisSpace space, double gama, double alpha, ref double eta_gnH, ref double eta_gnC)
            {
            Autodesk.Revit.DB.SpatialElement se = space.SpatialElement;
            // Both outputs are cleared first, so a gama that matches no branch (zero or NaN) gives
            // 0, not the value from an earlier call.
            eta_gnH = 0.0;
            eta_gnC = 0.0;
            // A gama of exactly zero matches no branch, so eta_gnH and eta_gnC stay 0.
            if (gama > 0.0 && gama != 1.0)
                {
                eta_gnH = (1 - Math.Pow(gama, alpha)) / (1 - Math.Pow(gama, (alpha + 1)));
                }
            else if (gama == 1.0)
                {
                eta_gnH = (alpha) / (alpha + 1);
                }
            else if (gama < 0)
                {
                // A negative gama gives a negative eta_gnH here, while the cooling branch below
                // fixes eta_gnC at 1.
                eta_gnH = 1 / gama;
                }

            if (gama > 0 && gama != 1.0)
                {
                // Same as the heating formula with gama^-alpha and gama^-(alpha+1), so the cooling
                // factor uses the reciprocal of gama.
                eta_gnC = (1 - Math.Pow(gama, alpha * (-1.0))) / (1 - Math.Pow(gama, (alpha + 1) * (-1.0)));
                }
            else if (gama == 1.0)
                {
                eta_gnC = (alpha) / (alpha + 1);
                }
            else if (gama < 0)
                {
                eta_gnC = 1;
                }
            }

        #endregion

        #region Dkw
        private double GetDKw(SpatialElement room)
            {
            try
                {
                // Any floor number below 6, including negative values, selects _Delta_kw0; 6 and
                // above select _Delta_kw6. A failure to read the parameter returns 0.0.
                int floorNumber = ParameterUtilsAc.GetParameterValueAsInteger(room, EnergyParametersConstantsBE.FloorNumber_ParameterName, -25);
                if (floorNumber < 6)
                    {
                    return _Delta_kw0;
                    }
                else
                    {
                    return _Delta_kw6;
                    }
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        private double GetDKo(string orient)
            {
            try
                {
                // Only the exact upper-case strings N, NE and NW add _Delta_ko. Every other value,
                // including null, adds nothing.
                if (orient == "N" || orient == "NE" || orient == "NW")
                    {
                    return _Delta_ko;
                    }
                return 0.0;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        #endregion
        #region Bu
        private double GetBu(SpatialElement room, Element element, agaDataBase baseElement)
            {
            return 1.0;
            }
        #endregion

        #region Element
        /// <summary>
        /// Heat transfer of one element of the space: U; Hel = U · net area [m²] · bu · k1 · ka,
        /// where k1 (orientation, wind and height) applies to exterior elements only; Hψ from the
        /// element's linear thermal bridges; the ground coefficients of underground surfaces, which
        /// clear Hel; then P and the heat capacity. Ground values of other elements are reset.
        /// </summary>
        private void CalculateEnergy(SpatialElement room, agaDataBase baseElement)
            {
            try
                {
                // The ground values are cleared before any step that can throw, so an element that
                // fails later still does not carry ground values from an earlier run.
                baseElement.Hg = 0;
                baseElement.Hge = 0;
                baseElement.Hgi = 0;
                baseElement.Pg = 0;

                Element element = baseElement.OriginatingElement;
                // U must be set before Hel, which multiplies by it. Hel is in turn set before
                // CalculateHg, which the summary says clears it for underground surfaces.
                baseElement.U = GetUvalue(baseElement);
                baseElement.ka = GetDKa(room, element, baseElement.ToRoomSpatialElement);
                double k1 = baseElement.Exposure == "E" ? GetK1(room, baseElement) : 1.0;
                // AreaNetto is held in API units and is converted to square metres so that Hel is
                // U times m².
                double area = DUT_SQUARE_METERS_FromApi(baseElement.AreaNetto);
                baseElement.Hel = baseElement.U * area * GetBu(room, element, baseElement) * k1 * baseElement.ka;
                baseElement.Hpsi = GetHpsi(baseElement);

                CalculateHg(ref baseElement);
                CalculateP(room, ref baseElement);
                CalculateCm(room, ref baseElement);
                }
            catch (Exception)
                {
                }
            }

        /// <summary>
        /// Linear thermal bridges Ψ [W/(m·K)] times their length [m]: a corner takes the mean Ψ_c
        /// of its two walls along the corner edge; an opening Ψ along its perimeter; a wall Ψ, Ψ_s,
        /// Ψ_b and Ψ_gf along its horizontal length; other surfaces Ψ along their perimeter.
        /// </summary>
        private double GetHpsi(agaDataBase baseElement)
            {
            // Example: two walls with Psi_c of 0.10 and 0.20 and a corner 3 m high give (0.15) · 3
            // = 0.45. A corner with no surfaces returns 0.0 instead of averaging an empty list,
            // which would throw.
            if (baseElement is agaEnergyAnalysisAdditionalObject corner)
                {
                var walls = corner.Objects.OfType<agaEnergyAnalysisSurface>().ToList();
                if (walls.Count == 0) return 0.0;
                double psiC = walls.Average(w => w.OriginatingElement.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Psi_c_ParameterName));
                return psiC * DUT_METERS_FromApi(corner.Height);
                }
            Element element = baseElement.OriginatingElement;
            if (element == null) return 0.0;
            double psi = element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Psi_ParameterName);
            // Openings are checked before the wall type, so an opening never takes the four-term
            // wall sum. Example: a 1.2 m by 1.5 m opening with Psi 0.1 has a 5.4 m perimeter and
            // gives 0.54.
            if (baseElement is agaEnergyAnalysisOpening)
                {
                return psi * DUT_METERS_FromApi(2 * (baseElement.Height + baseElement.Width));
                }
            if (baseElement.Type == "W")
                {
                double psiWall = psi
                    + element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Psi_s_ParameterName)
                    + element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Psi_b_ParameterName)
                    + element.GetParameterValueAsDoubleNotNullable(EnergyParametersConstantsBE.Psi_gf_ParameterName);
                // Only Width counts as the wall's length here; its height does not add to the
                // bridge length.
                return psiWall * DUT_METERS_FromApi(baseElement.Width);
                }
            return psi * DUT_METERS_FromApi(2 * (baseElement.Height + baseElement.Width));
            }
        #endregion

        #region Loss
        /// <summary>
        /// Starts from the type's U value and replaces it with the instance's U value when that one
        /// is set (absolute value above 0.001). A missing originating element or an exception
        /// returns 0.0.
        /// </summary>
        private double GetUvalue(agaDataBase baseElement)
            {
            try
                {
                Autodesk.Revit.DB.Element e = baseElement.OriginatingElement;
                if (e == null)
                    {
                    return 0.0;
                    }
                var objectType = e.GetObjectTypeAsElement();
                var u1 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(objectType, EnergyParametersConstantsBE.U_Value_ParameterName);
                var u2 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(e, EnergyParametersConstantsBE.U_ParameterName);
                if (Math.Abs(u2) > 0.001)
                    {
                    u1 = u2;
                    }
                // The internal correction runs only for a non-zero U, which keeps 1/u1 in
                // CorrectUinternal finite. Surfaces and openings on adjacent (ADJ or ADJ_AIR)
                // surfaces take the correction; openings are judged by the surface that hosts
                // them.
                if (Math.Abs(u1) > 0.001)
                    {
                    if (baseElement is agaEnergyAnalysisSurface surface)
                        {
                        if (surface.EnergyElement.SurfaceType == AnalyticalSurfaceTypes.ADJ || surface.EnergyElement.SurfaceType == AnalyticalSurfaceTypes.ADJ_AIR)
                            {
                            u1 = CorrectUinternal(u1, objectType);
                            }
                        }
                    else if (baseElement is agaEnergyAnalysisOpening opening)
                        {
                        if (opening.EnergySurface.EnergyElement.SurfaceType == AnalyticalSurfaceTypes.ADJ || opening.EnergySurface.EnergyElement.SurfaceType == AnalyticalSurfaceTypes.ADJ_AIR)
                            {
                            u1 = CorrectUinternal(u1, objectType);
                            }
                        }
                    }
                return u1;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        /// <summary>
        /// Rse and Rsi come from the type element even when the U value came from the instance.
        /// Example: U 0.5, Rse 0.04, Rsi 0.13 gives 1/(2 − 0.04 + 0.13) = 1/2.09 ≈ 0.478.
        /// </summary>
        private static double CorrectUinternal(double u1, Autodesk.Revit.DB.Element objectType)
            {
            try
                {
                var rse = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(objectType, EnergyParametersConstantsBE.Rse_ParameterName);
                var rsi = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(objectType, EnergyParametersConstantsBE.Rsi_ParameterName);
                return 1.0 / (1.0 / u1 - rse + rsi);
                }
            catch (Exception)
                {
                }
            return 0.0;
            }

        /// <summary>
        /// Appends the surface and then each of its openings, in order, all with the same
        /// toRoomType. A surface whose Openings is null adds only its own entry.
        /// </summary>
        private void AddList2RoomItem(ref List<EnergySurfacesData> listToRoom, agaEnergyAnalysisSpace space, agaEnergyAnalysisSurface surface, ToRoomTypeEnum toRoomType)
            {
            //Add Surface
            listToRoom.Add(new EnergySurfacesData(space, surface, null, null, toRoomType, EnergySurfacesDataTypeEnum.Surface));

            //Add openings
            if (surface.Openings != null)
                {
                foreach (agaEnergyAnalysisOpening opening in surface.Openings)
                    {
                    listToRoom.Add(new EnergySurfacesData(space, null, opening, null, toRoomType, EnergySurfacesDataTypeEnum.Opening));
                    }
                }
            }
        #endregion
        #region Loss
        /// <summary>
        /// Reads Rse from the element's type, not from the instance. An exception, for example on a
        /// null element, gives 0.0.
        /// </summary>
        static private double Get_Rse(Autodesk.Revit.DB.Element element)
            {
            try
                {
                Autodesk.Revit.DB.Element objectType = element.GetObjectTypeAsElement();
                return ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(objectType, EnergyParametersConstantsBE.Rse_ParameterName);
                }
            catch (Exception)
                {
                }
            return 0.0;
            }


        static private double Get_Rse(agaDataBase baseElement)
            {
            try
                {
                return Get_Rse(baseElement.OriginatingElement);
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        /// <summary>
        /// Unlike Get_Rse, alpha is read from the element instance itself.
        /// </summary>
        static private double Get_alpha(agaDataBase baseElement)
            {
            try
                {
                return Get_alpha(baseElement.OriginatingElement);
                }
            catch (Exception)
                {
                }
            return 0;
            }
        static private double Get_alpha(Element element)
            {
            try
                {
                return ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.alpha_ParameterName);
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        /// <summary>
        /// Inclinations below 45.0 give 1.0; 45.0 and above give 0.5. NaN fails the comparison and
        /// also gives 0.5.
        /// </summary>
        static private double Get_Ff1(double inclination)
            {
            try
                {
                if (inclination < 45.0)
                    {
                    return 1.0;
                    }
                return 0.5;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }

        private double GetDKa(SpatialElement room, Element element, SpatialElement shareRoom)
            {
            try
                {
                return 1.0;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        #endregion


        #region Energy Parameters SpatialElement
        /// <summary>
        /// Example: Cm 36,000,000 with Htr + Hve = 100 gives tau = 36,000,000 / 3600 / 100 = 100. A
        /// zero sum does not throw for doubles: it gives infinity, or NaN when Cm is also zero, and
        /// that value is stored.
        /// </summary>
        private void SetTau(ref agaEnergyAnalysisSpace space)
            {
            try
                {
                Autodesk.Revit.DB.SpatialElement se = space.SpatialElement;
                double Cm = space.Cm;
                double Htr = space.GetHtr();
                double Hve = space.GetHve();

                //The conversion factor 3600 converts Wh to (J/s)h.
                double tau = Cm / 3600 / (Htr + Hve);
                space.tau = tau;
                SetParameterDouble(se,EnergyParametersConstantsBE.Tau_ParameterName, tau);

                // Am on the space is in square metres and is converted to API units before being
                // written.
                double am = DUT_SQUARE_METERS_ToApi(space.Am);
                ParameterUtilsAc.SetParameterValue(se, EnergyParametersConstantsBE.Am_ParameterName, am);
                }
            catch (Exception)
                {
                }
            }
        #endregion

        #region Energy Parameters SurfaceContribution
        /// <summary>
        /// The wrapper passes space.Pev by ref, so the overload writes the P value straight into
        /// the space field while returning Hev.
        /// </summary>
        private void SetHev(ref agaEnergyAnalysisSpace space)
            {
            Autodesk.Revit.DB.SpatialElement se = space.SpatialElement;
            space.Hev = SetHev(se, ref space.Pev);
            }
        private double SetHev(Autodesk.Revit.DB.SpatialElement se, ref double Pev)
            {
            try
                {
                double Hev = 0.0;
                var MechanicalVentilation = Get_MechanicalVentilation(se);
                var SupplyAirHeated = Get_SupplyAirHeated(se);
                // Only mechanically ventilated spaces without heated supply air get Hev. Example:
                // Lv 100 and _etaHr 0.6 give 0.3348 · 100 · 0.4 = 13.392.
                if (MechanicalVentilation && !SupplyAirHeated)
                    {
                    double Lv = DUT_CUBIC_METERS_PER_HOUR_FromApi(ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_OUTDOOR_AIRFLOW_PARAM));
                    Hev = 0.3348 * Lv * (1 - _etaHr);
                    }
                Autodesk.Revit.DB.Parameter p = ParameterUtilsAc.GetParameter(se, EnergyParametersConstantsBE.Hev_ParameterName);
                if (p != null)
                    {
                    // Hev is written as the raw number, while the P values go through
                    // SetParameterP and its watts conversion.
                    p.Set(Hev);
                    }
                // Pev is recomputed and written even when Hev is 0, so the parameter is reset to 0
                // rather than left with an old value.
                Pev = CalculateAndSetExternalP(se, Hev, EnergyParametersConstantsBE.Pev_ParameterName);
                return Hev;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        /// <summary>
        /// P is the coefficient times the difference between the space temperature and
        /// _teta_et_Celcius. Example: h 13.392 with 20 inside and −10 outside gives 13.392 · 30 =
        /// 401.76.
        /// </summary>
        private double CalculateAndSetExternalP(Autodesk.Revit.DB.SpatialElement se, double h, string parameterName)
            {
            double teta_et = GetTemperatureDiference_teta_et(se);
            double p = h * teta_et;
            SetParameterP(se, parameterName, p);
            return p;
            }
        /// <summary>
        /// Sums whatever the seven P fields hold at the time of the call, so the Set methods and
        /// the element totals must run first. Fi_gain is then subtracted from the total.
        /// </summary>
        private void CalculateAndSetPh(agaEnergyAnalysisSpace space)
            {
            space.Ph = space.Pev + space.Pin + space.Pnv + space.Pde + space.Pel + space.Pg + space.Ppsi;
            space.Ph = space.Ph - space.Fi_gain;
            SetParameterP(space.SpatialElement, EnergyParametersConstantsBE.Ph_ParameterName, space.Ph);
            }

        private double GetTemperatureDiference_teta_et(Autodesk.Revit.DB.SpatialElement se)
            {
            try
                {
                return GetTetaCelcius(se) - _teta_et_Celcius;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        /// <summary>
        /// Writes nothing when WriteParameterQ is false or the space is null. Values are converted
        /// from watts to API units before the write.
        /// </summary>
        static public void SetParameterP(Autodesk.Revit.DB.SpatialElement se, string parameterName, double value)
            {
            if (WriteParameterQ == false)
                {
                return;
                }
            if (se == null)
                {
                return;
                }
            Autodesk.Revit.DB.Parameter p = ParameterUtilsAc.GetParameter(se, parameterName);
            if (p != null)
                {
                p.Set(UnitsToApiConversionExtensionMethods.DUT_WATTS_ToApi(value));
                }
            }

        #region Hnv
        /// <summary>
        /// Passes space.Pnv by ref in the same way SetHev passes Pev.
        /// </summary>
        private void SetHnv(ref agaEnergyAnalysisSpace space)
            {
            Autodesk.Revit.DB.SpatialElement se = space.SpatialElement;
            space.Hnv = SetHnv(se, ref space.Pnv);
            }
        private double SetHnv(Autodesk.Revit.DB.SpatialElement se, ref double Pnv)
            {
            try
                {
                double Hnv = 0.0;
                var MechanicalVentilation = Get_MechanicalVentilation(se);
                var SupplyAirHeated = Get_SupplyAirHeated(se);
                // Natural ventilation applies only when there is neither mechanical ventilation
                // nor heated supply air. A mechanically ventilated space with heated supply air
                // therefore gets 0 for both Hev and Hnv.
                if (!MechanicalVentilation && !SupplyAirHeated)
                    {
                    double Lnv = GetLnv(se);
                    Hnv = 0.3348 * Lnv;
                    }

                Autodesk.Revit.DB.Parameter p = ParameterUtilsAc.GetParameter(se, EnergyParametersConstantsBE.Hnv_ParameterName);
                if (p != null)
                    {
                    p.Set(Hnv);
                    }
                Pnv = CalculateAndSetExternalP(se, Hnv, EnergyParametersConstantsBE.Pnv_ParameterName);
                return Hnv;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }

        #endregion

        #region Hin
        private void SetHin(ref agaEnergyAnalysisSpace space)
            {
            Autodesk.Revit.DB.SpatialElement se = space.SpatialElement;
            space.Hin = SetHin(se, ref space.Pin);
            }
        private double SetHin(Autodesk.Revit.DB.SpatialElement se, ref double Pin)
            {
            try
                {
                double Hin = 0.0;
                // Infiltration counts only when the space's boolean infiltration parameter is set;
                // otherwise Hin and Pin are written as 0.
                if (ParameterUtilsAc.GetParameterValueAsBooleanNotNullable(se, EnergyParametersConstantsBE.Infiltration_ParameterName))
                    {
                    double Lin = GetLin(se);
                    Hin = 0.3348 * Lin;
                    }
                Autodesk.Revit.DB.Parameter p = ParameterUtilsAc.GetParameter(se, EnergyParametersConstantsBE.Hin_ParameterName);
                if (p != null)
                    {
                    p.Set(Hin);
                    }
                Pin = CalculateAndSetExternalP(se, Hin, EnergyParametersConstantsBE.Pin_ParameterName);
                return Hin;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }

        /// <summary>
        /// The factor after _nin · volume is the same product that GetDvz returns. Example: _nin
        /// 0.5, volume 100 m³, Dkc 1, Dkb 0.1 and Kg 0.05 give 0.5 · 100 · 1 · 1.1 · 1.05 = 57.75.
        /// </summary>
        private double GetLin(Autodesk.Revit.DB.SpatialElement se)
            {
            double Lin = 0.0;
            try
                {

                double volume = DUT_CUBIC_METERS_FromApi(ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_VOLUME));
                double Dkb = GetDkb(se);
                double Dkc = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Dkc_ParameterName);
                double Kg = GetKg(se);

                Lin = _nin * volume * Dkc * (1 + Dkb) * (1 + Kg);


                }
            catch (Exception)
                {
                }
            return Lin;
            }
        /// <summary>
        /// nnv here has already had _nin taken off by GetNnv, so infiltration is not counted twice
        /// between Hin and Hnv.
        /// </summary>
        private double GetLnv(Autodesk.Revit.DB.SpatialElement se)
            {
            double Lnv = 0.0;
            try
                {
                double volume = DUT_CUBIC_METERS_FromApi(ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_VOLUME));
                double nnv = GetNnv(se);
                double Dvz = GetDvz(se);
                Lnv = nnv * volume * Dvz;
                }
            catch (Exception)
                {
                }
            return Lnv;
            }
        private double GetDvz(Autodesk.Revit.DB.SpatialElement se)
            {
            double Dkb = GetDkb(se);
            double Dkc = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Dkc_ParameterName);
            double Kg = GetKg(se);
            return Dkc * (1 + Dkb) * (1 + Kg);
            }
        /// <summary>
        /// When _ntv is effectively zero, the rate comes from _ntvp per floor area. Example: _ntvp
        /// 1 L/(s·m²), area 20 m² and volume 50 m³ give 1 · 0.001 · 3600 · 20 / 50 = 1.44 per hour;
        /// with _nin 0.5 the method returns 0.94.
        /// </summary>
        private double GetNnv(Autodesk.Revit.DB.SpatialElement se)
            {
            double nnv = 0.0;
            if (_ntv < 0.001)
                {
                double area = DUT_SQUARE_METERS_FromApi(se.Area);
                double volume = GetVolume4ntv(se);

                double ntvp = DUT_LITERS_PER_SECOND_SQUARE_METER_FromApi(_ntvp);
                double hour = 1.0 / 3600;
                nnv = ntvp * 0.001 / hour * area / volume;
                }
            else
                {
                nnv = _ntv;
                }
            // The full air change rate is stored before infiltration is taken off. If nnv is below
            // _nin, infiltration covers it all and the value returned is 0.
            ParameterUtilsAc.SetParameterValue(se, EnergyParametersConstantsBE.ntv_ParameterName, nnv);
            return Math.Max(nnv - _nin, 0.0);
            }
        /// <summary>
        /// A space whose number ends in "a" or "b" is paired with the space that has the same
        /// prefix and the other letter, for example "101a" with "101b", and their volumes are
        /// added. The pairing needs exactly one match, and the letters are compared
        /// case-sensitively.
        /// </summary>
        private double GetVolume4ntv(Autodesk.Revit.DB.SpatialElement se)
            {
            try
                {
                double volume = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_VOLUME);
                double volumeB = 0;
                Autodesk.Revit.DB.SpatialElement seB = null;
                try
                    {
                    // Single-character numbers have no prefix to match and keep their own volume
                    // only.
                    if (se.Number.Length > 1)
                        {
                        string postfix = se.Number.Substring(se.Number.Length - 1);
                        string number = se.Number.Substring(0, se.Number.Length - 1);
                        switch (postfix)
                            {
                            case "a":
                                // Spaces with an empty number have no postfix and are skipped.
                                var listQ = _energyData.Spaces.Where(item => !string.IsNullOrEmpty(item.SpatialElement.Number)).Select(item => new { item, postfix = item.SpatialElement.Number.Substring(item.SpatialElement.Number.Length - 1) }).
                                    Select(d => new { d, number = d.item.SpatialElement.Number.Substring(0, d.item.SpatialElement.Number.Length - 1) }).
                                    Where(d => d.number == number && d.d.postfix == "b").
                                    Select(d => d.d.item.SpatialElement).
                                    ToList();
                                if (listQ.Count == 1) { seB = listQ[0]; }
                                break;
                            case "b":
                                var list = _energyData.Spaces.Where(item => !string.IsNullOrEmpty(item.SpatialElement.Number)).Select(item => new { item, postfix = item.SpatialElement.Number.Substring(item.SpatialElement.Number.Length - 1) }).
                                    Select(d => new { d, number = d.item.SpatialElement.Number.Substring(0, d.item.SpatialElement.Number.Length - 1) }).
                                    Where(d => d.number == number && d.d.postfix == "a").
                                    Select(d => d.d.item.SpatialElement).
                                    ToList();
                                if (list.Count == 1) { seB = list[0]; }
                                break;
                            default:
                                break;
                            }
                        }
                    }
                catch
                    {
                    }
                if (seB != null)
                    {
                    volumeB = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(seB, BuiltInParameter.ROOM_VOLUME);
                    } volume += volumeB;
                // Both volumes are summed in API units and converted to cubic metres once.
                return DUT_CUBIC_METERS_FromApi(volume);
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        /// <summary>
        /// The default is 0.1, or −0.1 with mechanical ventilation. If reading the flag throws, the
        /// 0.1 already assigned is returned.
        /// </summary>
        private double GetDkb(Autodesk.Revit.DB.Element se)
            {
            double Dkb = 0.0;
            try
                {
                Dkb = 0.1;
                var MechanicalVentilation = Get_MechanicalVentilation(se);
                if (MechanicalVentilation)
                    {
                    Dkb = -0.1;
                    }
                }
            catch (Exception)
                {
                }
            return Dkb;
            }
        /// <summary>
        /// Example: _numberOfFloors 4 and floor 1 give |2 − 1 + 1| · 0.05 / 2 = 0.05; floor 2 gives
        /// 0.025. The factor grows as the floor moves away from the middle of the building.
        /// </summary>
        private double GetKg(Autodesk.Revit.DB.SpatialElement se)
            {
            double Kg = 0.0;
            try
                {
                double floorNumber = ParameterUtilsAc.GetParameterValueAsInteger(se, EnergyParametersConstantsBE.FloorNumber_ParameterName, 0);
                Kg = Math.Abs(_numberOfFloors / 2 - floorNumber + 1) * 0.05 / Math.Sqrt(_numberOfFloors);
                }
            catch (Exception)
                {
                }
            return Kg;
            }


        /// <summary>
        /// The height is measured downward from _MaximumElevation to the element's location point.
        /// Example: 30 m − 12 m = 18 m. Elements with no location point get 0.
        /// </summary>
        private double GetH(Autodesk.Revit.DB.Element se)
            {
            double h = 0.0;
            try
                {
                var point = LocationUtils.GetLocationPointPoint(se);
                if (point != null)
                    {
                    // The elevation is a length, converted to metres like _MaximumElevation.
                    double elevation = DUT_METERS_FromApi(point.Z);
                    h = _MaximumElevation - elevation;
                    }
                }
            catch (Exception)
                {
                }
            return h;
            }
        #endregion

        #region Hde
        private void SetHde(ref agaEnergyAnalysisSpace space)
            {
            Autodesk.Revit.DB.SpatialElement se = space.SpatialElement;
            space.Hde = SetHde(se, ref space.Pde);
            }
        private double SetHde(Autodesk.Revit.DB.SpatialElement se, ref double Pde)
            {
            try
                {
                double Hde = 0.0;
                // Only spaces of type SpaceType_Value_T get Hde. MEP spaces read the built-in
                // area-per-person value and rooms read a project parameter; any other spatial
                // element keeps 0 and so gets Hde 0.
                if (Get_SpaceType(se) == EnergyParametersConstantsBE.SpaceType_Value_T)
                    {
                    double Dkc = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Dkc_ParameterName);
                    double armpd = 0.0;
                    if (se is Autodesk.Revit.DB.Mechanical.Space)
                        {
                        armpd = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_AREA_PER_PERSON_PARAM);
                        }
                    else if (se is Autodesk.Revit.DB.Architecture.Room)
                        {
                        armpd = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.AreaPerson_ParameterName);
                        }
                    double nmpd = DUT_SQUARE_METERS_FromApi(armpd);
                    double h = GetH(se);

                    // With no area per person there are no persons to count, and Hde stays 0.
                    if (Math.Abs(nmpd) > 0.001)
                        Hde = 0.525 * Dkc * (_Apd / nmpd) * _k_d1 * _k_d2 * (1 + 0.2 * h);
                    }
                Autodesk.Revit.DB.Parameter p = ParameterUtilsAc.GetParameter(se, EnergyParametersConstantsBE.Hde_ParameterName);
                if (p != null)
                    {
                    p.Set(Hde);
                    }
                // Pde is written even when Hde stays 0, so a space that no longer qualifies has
                // its old value cleared.
                Pde = CalculateAndSetExternalP(se, Hde, EnergyParametersConstantsBE.Pde_ParameterName);
                return Hde;
                }
            catch (Exception)
                {
                }
            return 0.0;
            }
        #endregion

        #endregion
        }
    }
