/*
 * Works out one month's energy terms (the month held in _month) for building elements and spaces:
 * solar gains on envelope elements, internal gains from appliances and occupants, the transfer
 * terms Qde, Qnv, Qin, Qev, Qel and Qpsi, and the heating and cooling needs Qh and Qc. Each method
 * reads its inputs from Revit parameters and from shared calendar fields (_UsageDaysPerMonth,
 * _WeekendDaysPerMonth, _UsageDaysPerWeek and the daily hours). It stores results on the data
 * object passed by ref and writes them back to Revit through the SetParameter helpers. Weekday and
 * weekend parts are computed separately, each with its own setpoint temperature and day count, and
 * then summed. Under the "ISO" standard, SetQh computes the reduction factor ared before the space
 * computes Qh and Qc, and then scales both by it. Most space methods catch and discard every
 * exception, so a failure leaves the earlier values on the space and on its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.ElementUtils;
using MelreRel.Geometry;
using MelreRel.Revit.UnitUtilities;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        #region calculate fi_sol
        /// <summary>
        /// Asks _IsCalculator for the month's irradiance I_s, which also fills in the inclination
        /// angle and whether the element counts as SOL or SOP. At most one of Fi_sol and Fi_sop
        /// becomes nonzero, and both are zero when the type stays Undefined. I_s and the angle are
        /// stored and written whatever the type.
        /// </summary>
        public void SetFi_sol(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaDataBase baseElement)
        {
            Element elem = baseElement.OriginatingElement;
            // With no originating element nothing can be read or written, so baseElement keeps its
            // earlier Fi_sol, Fi_sop and Is.
            if (elem == null) return;
            double inclinationAngle = 0.0;
            IsCalculator.ResultType irr_type = IsCalculator.ResultType.Undefined;
            double I_s = _IsCalculator.GetIs(_month, baseElement, ref inclinationAngle, ref irr_type);
            // The net area is converted from Revit internal units to square meters before it is
            // multiplied by the irradiance.
            double AreaNetto_M2 = baseElement.AreaNetto.DUT_SQUARE_METERS_FromApi();
            double fi_sol = 0.0;
            double fi_sop = 0.0;
            if (irr_type == IsCalculator.ResultType.SOL)
            {
                double F_f = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(elem, EnergyParametersConstantsBE.Ff_ParameterName);
                double F_s = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(elem, EnergyParametersConstantsBE.Fs_ParameterName);
                double F_w = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(elem, EnergyParametersConstantsBE.Fw_ParameterName);
                double F_v = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(elem, EnergyParametersConstantsBE.Fv_ParameterName);
                double F_c = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(elem, EnergyParametersConstantsBE.Fc_ParameterName);
                double g_property = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(elem, EnergyParametersConstantsBE.g_ParameterName);
                // Example: I_s 100, area 2 m², g 0.6 and every F factor 1 give 100 * 2 * 0.6 =
                // 120; any factor of 0 cancels the gain.
                fi_sol = I_s * AreaNetto_M2 * g_property * F_s * F_w * F_v * F_c * F_f;
            }
            if (irr_type == IsCalculator.ResultType.SOP)
            {
                double agaU_Value = GetUvalue(baseElement);
                double Rse = Get_Rse(baseElement);
                double alpha = Get_alpha(baseElement);
                double Ff1 = Get_Ff1(inclinationAngle);
                // Dtet is fixed at 45 for every element and month.
                double Dtet = 45;
                // When sky radiation is larger than absorbed solar the result is negative, a loss.
                fi_sop = Rse * agaU_Value * AreaNetto_M2 *
                    (alpha * I_s - Ff1 * Dtet);
            }
            baseElement.Fi_sol = fi_sol;
            baseElement.Fi_sop = fi_sop;

            baseElement.Is = I_s;
            // Is and the inclination are written for SOL, SOP and Undefined elements alike.
            SetParameterIs(elem, EnergyParametersConstantsBE.Is_ParameterName, I_s);
            SetParameterAngle(elem, EnergyParametersConstantsBE.Inclination_ParameterName, inclinationAngle);
        }
        #endregion
        

        #region calculate qh
        /// <summary>
        /// The standard is matched exactly against "ISO"; any other value, including a different
        /// letter case, takes the unreduced branch.
        /// </summary>
        void SetQh(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            SpatialElement se = space.SpatialElement;

            if (_calculationStandard == "ISO")
            {
                // ared has to be computed before Qh and Qc are scaled, otherwise the value left
                // over from the previous run would be used.
                CalculateAred(ref space);

                space.SetQh();
                space.SetQc();

                // ared is kept between l and 1, so this scaling can lower Qh and Qc but never
                // raise them.
                space.Qh = space.Qh * space.ared;
                space.Qc = space.Qc * space.ared;
            }
            else
            {
                space.SetQh();
                space.SetQc();
            }
            SetParameterQ(se, EnergyParametersConstantsBE.Qh_ParameterName, space.Qh);
            SetParameterQ(se, EnergyParametersConstantsBE.Qc_ParameterName, space.Qc);
        }
        /// <summary>
        /// Computes the intermittency factor ared from the space's gama and tau and the weekly
        /// heating hours, stores it on the space and writes it to the ared parameter. When aredCalc
        /// is 1 it returns early with ared 1 and writes no parameter.
        /// </summary>
        void CalculateAred(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            SpatialElement se = space.SpatialElement;
            if (space.aredCalc == 1)
            {
                space.ared = 1;
                return;
            }

            double t1 = 15.0;
            double n = 3.0;
            // l is the share of the 168 hours of a week that are heated. For example, 10 h a day
            // on 5 days gives 50 / 168 ≈ 0.298.
            double l = (_DailyHeatingHours * _UsageDaysPerWeek) / 168.0;

            double gama = space.gama;
            double tau = space.tau;

            // Example: tau 50, gama 1 and l 0.298 give 1 - 3 * (15 / 50) * 1 * 0.702 ≈ 0.368.
            // Values above 1 are cut to 1, and values at or below l are raised to l.
            double ared = 1.0 - n * (t1 / tau) * gama * (1 - l);
            if (ared > 1.0)
            {
                ared = 1.0;
            }
            else if (ared <= l)
            {
                ared = l;
            }

            space.ared = ared;

            //set ared

            Parameter para = ParameterUtilsAc.GetParameter(se, EnergyParametersConstantsBE.ared_ParameterName);
            // If the space has no ared parameter yet, a shared Number parameter is created and
            // bound to the MEP Spaces category in the Analysis Results group. The parameter is
            // then looked up again.
            if (para == null)
            {
                Categories cats = _document.Settings.Categories;
                CategorySet cs_set = new CategorySet();
                cs_set.Insert(cats.get_Item(BuiltInCategory.OST_MEPSpaces));

                Dictionary<string, MelreRel.Revit.Extentions.Utilities.SharedParameters.Definition> dict_definitions = new Dictionary<string, MelreRel.Revit.Extentions.Utilities.SharedParameters.Definition>();
                MelreRel.Revit.Extentions.Utilities.SharedParameters.Definition definition1 = new MelreRel.Revit.Extentions.Utilities.SharedParameters.Definition(
                    EnergyParametersConstantsBE.ared_ParameterName,
                    SpecTypeId.Number,
                    cs_set,
                    GroupTypeId.AnalysisResults,
                    true,
                    false);
                dict_definitions.Add(definition1.Name, definition1);
                SharedParameters.CreateSharedParametersNew(_document,
                    "ared.txt", "ared", dict_definitions,
                    true, false, false, false, false, false);
                // The document is regenerated so the new binding can be seen before the second
                // lookup.
                DocumentRefreshUtils.RegenerateDocument(_document);

                para = ParameterUtilsAc.GetParameter(se, EnergyParametersConstantsBE.ared_ParameterName);

            }

            // If the parameter still cannot be found, ared is kept only on the space object.
            if (para != null)
            {
                para.Set(ared);
            }
        }
        #endregion

        #region calculate inner sources

        /// <summary>
        /// Heated spaces get gains equal to their floor area in m² times the per-area rates _qel
        /// (appliances) and _qop (occupants), and unheated spaces get zero. Any exception is
        /// discarded, so the parameters may be left unwritten.
        /// </summary>
        public void SetInnerSourcesFi(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            try
            {
                SpatialElement se = space.SpatialElement;
                if (Get_HeatedSpace(se))
                {
                    double Area = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_AREA).DUT_SQUARE_METERS_FromApi();
                    space.Fi_ap = Area * _qel;
                    space.Fi_oc = Area * _qop;

                }
                else
                {
                    space.Fi_ap = 0.0;
                    space.Fi_oc = 0.0;
                }
                SetParameterFi(se, EnergyParametersConstantsBE.Fi_ap_ParameterName, space.Fi_ap);
                SetParameterFi(se, EnergyParametersConstantsBE.Fi_oc_ParameterName, space.Fi_oc);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Builds the same Fi_ap and Fi_oc as SetInnerSourcesFi, scales them by this month's
        /// factors from _nd_fel and _nd_fp, and turns the results into monthly energy split into
        /// weekdays and weekend days.
        /// </summary>
        void SetInnerSourcesQ(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            SpatialElement se;
            try
            {
                se = space.SpatialElement;

                double Area = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, BuiltInParameter.ROOM_AREA).DUT_SQUARE_METERS_FromApi();
                if (Get_HeatedSpace(se))
                {
                    space.Fi_ap = Area * _qel;
                    space.Fi_oc = Area * _qop;
                }
                else
                {
                    space.Fi_ap = 0.0;
                    space.Fi_oc = 0.0;
                }
                double Fel = _nd_fel.GetMonthValue(_month);
                double Fp = _nd_fp.GetMonthValue(_month);
                
                double Qap_value = Fel * space.Fi_ap;
                double Qoc_value = Fp * space.Fi_oc;

                // Energy is power times days times 24 hours, divided by 1000. Example: 500 over 22
                // usage days gives 500 * 22 * 24 * 0.001 = 264.
                double Qap_wd = Qap_value * _UsageDaysPerMonth * 24.0 * Math.Pow(10.0, -3.0);//7.4.3 Monat Gleichung 118
                double Qap_we = Qap_value * _WeekendDaysPerMonth * 24.0 * Math.Pow(10.0, -3.0);//7.4.3 Monat Gleichung 118
                space.Qap = Qap_wd + Qap_we;
                space.Qap_wd = Qap_wd;
                space.Qap_we = Qap_we;

                // The occupant energy is further weighted by the share of the week in each day
                // type. Example: 5 usage days and _qot 7 give 5/7 for weekdays and 2/7 for the
                // weekend.
                double QocWD_Coeff = _UsageDaysPerWeek / _qot;//7.4.4 Monat Gleichung 120
                double QocWE_Coeff = (7.0 - _UsageDaysPerWeek) / _qot;//7.4.4 Monat Gleichung 120
                double Qoc_wd = Qoc_value * _UsageDaysPerMonth * 24.0 * Math.Pow(10.0, -3.0) * QocWD_Coeff;//7.4.4 Monat Gleichung 120
                double Qoc_we = Qoc_value * _WeekendDaysPerMonth * 24.0 * Math.Pow(10.0, -3.0) * QocWE_Coeff;//7.4.4 Monat Gleichung 120
                space.Qoc = Qoc_wd + Qoc_we;
                space.Qoc_wd = Qoc_wd;
                space.Qoc_we = Qoc_we;

                // Called only after this month's Qap and Qoc have been stored on the space.
                space.SetQint();
                SetParameterQ(se, EnergyParametersConstantsBE.Qap_ParameterName, space.Qap);
                SetParameterQ(se, EnergyParametersConstantsBE.Qoc_ParameterName, space.Qoc);
                SetParameterQ(se, EnergyParametersConstantsBE.Qint_ParameterName, space.Qint);
                SetParameterFi(se, EnergyParametersConstantsBE.Fi_ap_ParameterName, space.Fi_ap);
                SetParameterFi(se, EnergyParametersConstantsBE.Fi_oc_ParameterName, space.Fi_oc);
            }
            catch (Exception)
            { }
        }
        #endregion

        #region calculate Qde, Qnv, Qin, Qev
        /// <summary>
        /// The coefficient Hde is read from the space and multiplied by the temperature difference
        /// for each setpoint, 24 hours, the day count and 1/1000. Example: Hde 20, dT 15 and 22
        /// days give 20 * 15 * 24 * 22 / 1000 = 158.4.
        /// </summary>
        void SetQde(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            SpatialElement se;
            try
            {
                se = space.SpatialElement;
                double Hde = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Hde_ParameterName);

                double dTewd = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
                double Qde_wd = Hde * dTewd * 24.0 * _UsageDaysPerMonth * Math.Pow(10, -3);

                double dTewe = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);
                double Qde_we = Hde * dTewe * 24.0 * _WeekendDaysPerMonth * Math.Pow(10, -3);

                double Qde = Qde_wd + Qde_we;
                space.Qde = Qde;
                space.Qde_wd = Qde_wd;
                space.Qde_we = Qde_we;

                SetParameterQ(se, EnergyParametersConstantsBE.Qde_ParameterName, Qde);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Follows the same weekday and weekend pattern as SetQde, using Hnv, and also returns Qnv.
        /// On any exception it returns 0 and leaves the space fields and the parameter as they
        /// were.
        /// </summary>
        private double SetQnv(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            try
            {
                SpatialElement se;

                se = space.SpatialElement;

                double Hnv = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Hnv_ParameterName);

                double dTewd = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
                double Qnv_wd = Hnv * dTewd * 24.0 * _UsageDaysPerMonth * Math.Pow(10, -3);

                double dTewe = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);
                double Qnv_we = Hnv * dTewe * 24.0 * _WeekendDaysPerMonth * Math.Pow(10, -3);

                double Qnv = Qnv_wd + Qnv_we;
                space.Qnv = Qnv;
                space.Qnv_wd = Qnv_wd;
                space.Qnv_we = Qnv_we;

                SetParameterQ(se, EnergyParametersConstantsBE.Qnv_ParameterName, Qnv);
                return Qnv;
            }
            catch (Exception)
            { }
            return 0.0;
        }

        /// <summary>
        /// Follows the same pattern with Hin and returns Qin. It returns 0, with nothing changed,
        /// when an exception is caught.
        /// </summary>
        private double SetQin(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            try
            {
                SpatialElement se;

                se = space.SpatialElement;

                double Hin = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Hin_ParameterName);

                double dTewd = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
                double Qin_wd = Hin * dTewd * _UsageDaysPerMonth * 24.0 * Math.Pow(10, -3);

                double dTewe = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);
                double Qin_we = Hin * dTewe * _WeekendDaysPerMonth * 24.0 * Math.Pow(10, -3);

                double Qin = Qin_wd + Qin_we;
                space.Qin = Qin;
                space.Qin_wd = Qin_wd;
                space.Qin_we = Qin_we;

                SetParameterQ(se, EnergyParametersConstantsBE.Qin_ParameterName, Qin);
                return Qin;
            }
            catch (Exception)
            { }
            return 0.0;
        }

        /// <summary>
        /// Unlike the other transfer terms, the daily hours here come from the HVAC schedule and
        /// not from a fixed 24. Example: Hev 30, dT 15, 22 days and 12 h give 30 * 15 * 22 * 12 /
        /// 1000 = 118.8.
        /// </summary>
        void SetQev(ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace space)
        {
            SpatialElement se;
            try
            {
                se = space.SpatialElement;

                double Hev = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(se, EnergyParametersConstantsBE.Hev_ParameterName);
                double hourHVACwd = this._DailyHVACHours;
                double hourHVACwe = this._DailyHVACHoursWeekend;
                // Under ISO with a computed ared (aredCalc 0), both day types use the full 24
                // hours, so part-time operation is not counted here. Under ISO, SetQh then scales
                // Qh and Qc by ared.
                if(_calculationStandard == "ISO" && space.aredCalc == 0)
                {
                    hourHVACwd = 24.0;
                    hourHVACwe = 24.0;
                }

                double dTewd = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
                // Mechanical ventilation runs only its HVAC hours a day: Hev * dT * days * HVAC
                // hours / 1000.
                double Qev_wd = Hev * dTewd * _UsageDaysPerMonth * hourHVACwd * Math.Pow(10, -3);

                double dTewe = GetTemperatureDiferenceTetaEMN(se, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);
                double Qev_we = Hev * dTewe * _WeekendDaysPerMonth * hourHVACwe * Math.Pow(10, -3);

                double Qev = Qev_wd + Qev_we;
                space.Qev = Qev;
                space.Qev_wd = Qev_wd;
                space.Qev_we = Qev_we;

                SetParameterQ(se, EnergyParametersConstantsBE.Qev_ParameterName, Qev);
            }
            catch (Exception)
            { }
        }

        #endregion

        #region calculate Qel and Qpsi
        /// <summary>
        /// Shared weekday and weekend routine for element terms with the transfer coefficient H.
        /// The temperature differences come from the element's own exterior condition against both
        /// setpoints of the space. The name only chooses which fields receive the result, and for
        /// any name other than "Qel" or "Qpsi" the result is computed and then discarded.
        /// </summary>
        void CalculateQ(string name, double H, SpatialElement se, ref MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaDataBase baseElement)
        {
            double Q = 0.0;

            double teta_it_wd = GetTetaCelcius(se, EnergyParametersConstantsBE.Teta_it_WD_ParameterName);
            double teta_it_we = GetTetaCelcius(se, EnergyParametersConstantsBE.Teta_it_WE_ParameterName);
            double teta_dif_wd = 0.0;
            double teta_dif_we = 0.0;
            // The two differences start at 0 and are filled in through ref; whatever is left there
            // goes into Q_wd and Q_we.
            GetTemperatureDiference_teta_et_Celcius(baseElement, teta_it_wd, teta_it_we, ref teta_dif_wd, ref teta_dif_we);

            double Q_wd = H * teta_dif_wd * _UsageDaysPerMonth * 24.0 * Math.Pow(10, -3);
            double Q_we = H * teta_dif_we * _WeekendDaysPerMonth * 24.0 * Math.Pow(10, -3);
            Q = Q_wd + Q_we;

            switch (name)
            {
                case "Qel":
                    baseElement.Qel = Q;
                    baseElement.Qel_wd = Q_wd;
                    baseElement.Qel_we = Q_we;
                    break;

                case "Qpsi":
                    baseElement.Qpsi = Q;
                    baseElement.Qpsi_wd = Q_wd;
                    baseElement.Qpsi_we = Q_we;
                    break;

                default: break;
            }
        }
        #endregion

        /// <summary>
        /// Finds the space whose ceiling (location point Z plus ROOM_HEIGHT, both in internal
        /// units) is highest. Spaces without a location point are excluded, and when none are left
        /// nothing changes.
        /// </summary>
        void SetMaximumElevationEnergyData()
        {
            var highest = this._energyData.Spaces
                .Select(item => new { item, element = item.SpatialElement })
                .Select(d => new { d, lp = LocationUtils.GetLocationPointPoint(d.element) })
                .Select(d => new { d, heigth = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(d.d.element, BuiltInParameter.ROOM_HEIGHT) })
                .Select(d => new { d, ceiling = d.d.lp == null ? 0.0 : d.d.lp.Z + d.heigth })
                .Where(d => d.d.d.lp != null)
                .OrderByDescending(d => d.ceiling)
                .Select(d => new { d.d.d.d.item, d.d.d.lp.Z, d.d.heigth, d.ceiling })
                .FirstOrDefault();

            if (highest == null)
            {
                return;
            }

            double elevation = highest.ceiling;
            // The field holds meters, while the project parameter is given the internal-unit
            // value, because Parameter.Set takes internal units.
            this._MaximumElevation = elevation.DUT_METERS_FromApi();
            Parameter para = ParameterUtilsAc.GetParameter(this._document.ProjectInformation, EnergyParametersConstantsBE.MaximumElevation_ParameterName);
            if (para != null)
            {
                para.Set(elevation);
            }
        }
    }
   
}
