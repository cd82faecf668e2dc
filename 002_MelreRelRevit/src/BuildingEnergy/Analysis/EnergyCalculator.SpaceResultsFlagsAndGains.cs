/*
 * Collects per-space energy results into a row-based table and writes computed heat flows and
 * flags onto Revit elements. AddCalculationResultsData appends a row keyed by the space's element
 * number, or advances a shared row index, and then hands each result value with its parameter name
 * to an overload, threading that index through every call by reference. The Get_ and Set_ helpers
 * read or write a yes/no or text setting held in up to three alternative parameters; when the
 * third is configured and usable it takes precedence. The solar and gain methods visit every
 * opening of each surface and then the surface itself, sum per-element values into the space, and
 * write the totals to element parameters.
 */
using Autodesk.Revit.DB;
using System;
using MelreRel.ElementExtentions;
using MelreRel.ElementUtils;
using MelreRel.Geometry;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using MelreRel.Utilities;
using Autodesk.Revit.UI;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        #region Методы работы со стоками данных из/в Excel
        /// <summary>
        /// A negative rowIndex means the space has no row yet. A new row holding only the element
        /// number is appended, and rowIndex stays negative. Any other rowIndex moves down one
        /// position before the first value is passed on. The value calls then run in a fixed order
        /// under the same field.
        /// </summary>
        private void AddCalculationResultsData(agaEnergyAnalysisSpace space, string field, ref int rowIndex)
        {
            if (rowIndex < 0)
            {
                var row = _calculationResults.NewRow();
                row["ElementNumber"] = space.SpatialElement.Number;
                _calculationResults.Rows.Add(row);
            }
            else
                rowIndex += 1;

            // Each call receives rowIndex by reference, so whatever position one call leaves is
            // where the next one starts. Reordering, adding or removing a call therefore shifts
            // where every later value goes.
            AddCalculationResultsData(space.Q, EnergyParametersConstantsBE.Q_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Q_wd, EnergyParametersConstantsBE.Q_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Q_we, EnergyParametersConstantsBE.Q_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qap, EnergyParametersConstantsBE.Qap_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qap_wd, EnergyParametersConstantsBE.Qap_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qap_we, EnergyParametersConstantsBE.Qap_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qc, EnergyParametersConstantsBE.Qc_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qc_wd, EnergyParametersConstantsBE.Qc_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qc_we, EnergyParametersConstantsBE.Qc_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qde, EnergyParametersConstantsBE.Qde_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qde_wd, EnergyParametersConstantsBE.Qde_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qde_we, EnergyParametersConstantsBE.Qde_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qel, EnergyParametersConstantsBE.Qel_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qel_wd, EnergyParametersConstantsBE.Qel_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qel_we, EnergyParametersConstantsBE.Qel_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qem, EnergyParametersConstantsBE.Qem_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qem_wd, EnergyParametersConstantsBE.Qem_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qem_we, EnergyParametersConstantsBE.Qem_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qeq, EnergyParametersConstantsBE.Qeq_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qeq_wd, EnergyParametersConstantsBE.Qeq_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qeq_we, EnergyParametersConstantsBE.Qeq_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qev, EnergyParametersConstantsBE.Qev_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qev_wd, EnergyParametersConstantsBE.Qev_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qev_we, EnergyParametersConstantsBE.Qev_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qg, EnergyParametersConstantsBE.Qg_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qg_wd, EnergyParametersConstantsBE.Qg_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qg_we, EnergyParametersConstantsBE.Qg_we_ParameterName, field, ref rowIndex);


            // Each quantity follows the same pattern: the total first, then its _wd and _we
            // variants. Keep that grouping when adding a quantity, so its three values stay next
            // to each other in the sequence.
            AddCalculationResultsData(space.Qgain, EnergyParametersConstantsBE.Qgain_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qgain_wd, EnergyParametersConstantsBE.Qgain_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qgain_we, EnergyParametersConstantsBE.Qgain_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qh, EnergyParametersConstantsBE.Qh_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qh_wd, EnergyParametersConstantsBE.Qh_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qh_we, EnergyParametersConstantsBE.Qh_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qhw, EnergyParametersConstantsBE.Qhw_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qhw_wd, EnergyParametersConstantsBE.Qhw_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qhw_we, EnergyParametersConstantsBE.Qhw_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qin, EnergyParametersConstantsBE.Qin_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qin_wd, EnergyParametersConstantsBE.Qin_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qin_we, EnergyParametersConstantsBE.Qin_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qint, EnergyParametersConstantsBE.Qint_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qint_wd, EnergyParametersConstantsBE.Qint_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qint_we, EnergyParametersConstantsBE.Qint_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qnv, EnergyParametersConstantsBE.Qnv_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qnv_wd, EnergyParametersConstantsBE.Qnv_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qnv_we, EnergyParametersConstantsBE.Qnv_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qoc, EnergyParametersConstantsBE.Qoc_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qoc_wd, EnergyParametersConstantsBE.Qoc_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qoc_we, EnergyParametersConstantsBE.Qoc_we_ParameterName, field, ref rowIndex);


            AddCalculationResultsData(space.Qso, EnergyParametersConstantsBE.Qso_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qso_wd, EnergyParametersConstantsBE.Qso_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qso_we, EnergyParametersConstantsBE.Qso_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qsop, EnergyParametersConstantsBE.Qsop_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qsop_wd, EnergyParametersConstantsBE.Qsop_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qsop_we, EnergyParametersConstantsBE.Qsop_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qsol, EnergyParametersConstantsBE.Qsol_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qsol_wd, EnergyParametersConstantsBE.Qsol_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qsol_we, EnergyParametersConstantsBE.Qsol_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qtr, EnergyParametersConstantsBE.Qtr_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qtr_wd, EnergyParametersConstantsBE.Qtr_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qtr_we, EnergyParametersConstantsBE.Qtr_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.Qve, EnergyParametersConstantsBE.Qve_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qve_wd, EnergyParametersConstantsBE.Qve_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qve_we, EnergyParametersConstantsBE.Qve_we_ParameterName, field, ref rowIndex);


            AddCalculationResultsData(space.Qpsi, EnergyParametersConstantsBE.Qpsi_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qpsi_wd, EnergyParametersConstantsBE.Qpsi_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Qpsi_we, EnergyParametersConstantsBE.Qpsi_we_ParameterName, field, ref rowIndex);

            // The P values and the single alphaH, tau and ared values below have no _wd or _we
            // variants, so each takes one call only.
            AddCalculationResultsData(space.P, EnergyParametersConstantsBE.P_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Pde, EnergyParametersConstantsBE.Pde_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Pel, EnergyParametersConstantsBE.Pel_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Pev, EnergyParametersConstantsBE.Pev_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Ph, EnergyParametersConstantsBE.Ph_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Pg, EnergyParametersConstantsBE.Pg_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Pin, EnergyParametersConstantsBE.Pin_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Pnv, EnergyParametersConstantsBE.Pnv_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Prh, EnergyParametersConstantsBE.Prh_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.Ppsi, EnergyParametersConstantsBE.Ppsi_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.eta_gnH, EnergyParametersConstantsBE.EtaGnh_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.eta_gnH_wd, EnergyParametersConstantsBE.EtaGnh_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.eta_gnH_we, EnergyParametersConstantsBE.EtaGnh_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.eta_gnC, EnergyParametersConstantsBE.EtaGnc_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.eta_gnC_wd, EnergyParametersConstantsBE.EtaGnc_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.eta_gnC_we, EnergyParametersConstantsBE.EtaGnc_we_ParameterName, field, ref rowIndex);

            AddCalculationResultsData(space.alphaH, EnergyParametersConstantsBE.alphaH_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.gama, EnergyParametersConstantsBE.gama_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.gama_wd, EnergyParametersConstantsBE.gama_wd_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.gama_we, EnergyParametersConstantsBE.gama_we_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.tau, EnergyParametersConstantsBE.Tau_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(space.ared, EnergyParametersConstantsBE.ared_ParameterName, field, ref rowIndex);

            // The three temperature values are not held on the space. GetTetaCelcius reads them
            // from the spatial element by the same parameter name that labels them here.
            var element = space.SpatialElement;

            AddCalculationResultsData(GetTetaCelcius(element, EnergyParametersConstantsBE.Teta_it_ParameterName), EnergyParametersConstantsBE.Teta_it_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(GetTetaCelcius(element, EnergyParametersConstantsBE.Teta_it_WD_ParameterName), EnergyParametersConstantsBE.Teta_it_WD_ParameterName, field, ref rowIndex);
            AddCalculationResultsData(GetTetaCelcius(element, EnergyParametersConstantsBE.Teta_it_WE_ParameterName), EnergyParametersConstantsBE.Teta_it_WE_ParameterName, field, ref rowIndex);
        }
        #endregion

        #region Свойства элементов архитектурной модели
        /// <summary>
        /// Precedence: the third parameter decides alone if it is usable; otherwise the first two
        /// are OR-ed. For example, third absent, first false and second true gives true.
        /// </summary>
        public static bool Get_WarmSpace(Element element)
        {
            var stateOfFlag = false;

            // An empty configured name skips the third parameter completely, leaving only the
            // first two to decide.
            if (!string.IsNullOrEmpty(EnergyParametersConstantsBE.WarmSpace3_ParameterName))
            {
                var warmSpace3Parameter = element.GetParameter(EnergyParametersConstantsBE.WarmSpace3_ParameterName);

                // The third parameter counts only when it exists, has a value and is stored as an
                // integer. Its value is then returned as it is, so a stored 0 gives false even if
                // the first or second parameter reads true.
                if (warmSpace3Parameter != null && warmSpace3Parameter.HasValue && warmSpace3Parameter.StorageType == StorageType.Integer)
                {
                    return element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.WarmSpace3_ParameterName);
                }
            }

            // Both fallback parameters are read with the not-nullable getter, and the result is
            // true when either one reads true. Both false gives false.
            var value = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.WarmSpace1_ParameterName);
            var value2 = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.WarmSpace2_ParameterName);

            if (value || value2)
            {
                stateOfFlag = true;
            }

            return stateOfFlag;
        }

        /// <summary>
        /// Uses the same precedence as Get_WarmSpace, applied to the HeatedSpace parameters. A
        /// usable integer third parameter wins; otherwise the first OR the second.
        /// </summary>
        public static bool Get_HeatedSpace(Element element)
        {
            var stateOfFlag = false;

            if (!string.IsNullOrEmpty(EnergyParametersConstantsBE.HeatedSpace3_ParameterName))
            {
                var heatedSpace3Parameter = element.GetParameter(EnergyParametersConstantsBE.HeatedSpace3_ParameterName);

                if (heatedSpace3Parameter != null && heatedSpace3Parameter.HasValue && heatedSpace3Parameter.StorageType == StorageType.Integer)
                {
                    return element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.HeatedSpace3_ParameterName);
                }
            }

            var value = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.HeatedSpace1_ParameterName);
            var value2 = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.HeatedSpace2_ParameterName);

            if (value || value2)
            {
                stateOfFlag = true;
            }

            return stateOfFlag;
        }

        /// <summary>
        /// Uses the same precedence as Get_WarmSpace, applied to the MechanicalVentilation
        /// parameters.
        /// </summary>
        public static bool Get_MechanicalVentilation(Element element)
        {
            var stateOfFlag = false;

            if (!string.IsNullOrEmpty(EnergyParametersConstantsBE.MechanicalVentilation3_ParameterName))
            {
                var mechanicalVentilation3Parameter = element.GetParameter(EnergyParametersConstantsBE.MechanicalVentilation3_ParameterName);

                if (mechanicalVentilation3Parameter != null && mechanicalVentilation3Parameter.HasValue && mechanicalVentilation3Parameter.StorageType == StorageType.Integer)
                {
                    return element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.MechanicalVentilation3_ParameterName);
                }
            }

            var value = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.MechanicalVentilation1_ParameterName);
            var value2 = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.MechanicalVentilation2_ParameterName);

            if (value || value2)
            {
                stateOfFlag = true;
            }

            return stateOfFlag;
        }

        /// <summary>
        /// Uses the same precedence as Get_WarmSpace, applied to the SupplyAirHeated parameters.
        /// </summary>
        public static bool Get_SupplyAirHeated(Element element)
        {
            var stateOfFlag = false;

            if (!string.IsNullOrEmpty(EnergyParametersConstantsBE.SupplyAirHeated3_ParameterName))
            {
                var supplyAirHeated3Parameter = element.GetParameter(EnergyParametersConstantsBE.SupplyAirHeated3_ParameterName);

                if (supplyAirHeated3Parameter != null && supplyAirHeated3Parameter.HasValue && supplyAirHeated3Parameter.StorageType == StorageType.Integer)
                {
                    return element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.SupplyAirHeated3_ParameterName);
                }
            }

            var value = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.SupplyAirHeated1_ParameterName);
            var value2 = element.GetParameterValueAsBooleanNotNullable(EnergyParametersConstantsBE.SupplyAirHeated2_ParameterName);

            if (value || value2)
            {
                stateOfFlag = true;
            }

            return stateOfFlag;
        }

        /// <summary>
        /// Returns the first non-empty text found, checking the third, first and second parameters
        /// in that order. If none has text, it returns null, never an empty string.
        /// </summary>
        public static string Get_SpaceType(Element element)
        {
            string result = null;

            if (!string.IsNullOrEmpty(EnergyParametersConstantsBE.SpaceType3_ParameterName))
            {
                var spaceTypeParameter = element.GetParameter(EnergyParametersConstantsBE.SpaceType3_ParameterName);

                // Unlike the flag getters, the third parameter here must use String storage. A
                // parameter of another storage type is skipped, and the first and second are tried
                // instead.
                if (spaceTypeParameter != null && spaceTypeParameter.HasValue && spaceTypeParameter.StorageType == StorageType.String)
                {
                    // An empty string falls through to the other two, as theirs do.
                    var bufferValue3 = element.GetParameterValueString(EnergyParametersConstantsBE.SpaceType3_ParameterName);
                    if (!string.IsNullOrEmpty(bufferValue3))
                        return bufferValue3;
                }
            }

            // The first and second parameters are read without a storage-type check.
            var bufferValue = element.GetParameterValueString(EnergyParametersConstantsBE.SpaceType1_ParamName);

            if (!string.IsNullOrEmpty(bufferValue))
            {
                return bufferValue;
            }

            var bufferValue2 = element.GetParameterValueString(EnergyParametersConstantsBE.SpaceType2_ParamName);

            if (!string.IsNullOrEmpty(bufferValue2))
            {
                return bufferValue2;
            }

            return result;
        }

        /// <summary>
        /// Writes the same value to every configured WarmSpace variant and reports whether at least
        /// one write succeeded.
        /// </summary>
        public static bool Set_WarmSpace(Element element, bool value)
        {
            var isSet = false;

            bool isSet3 = false;
            // The third parameter is written only when its name is configured; otherwise isSet3
            // stays false.
            if (!string.IsNullOrEmpty(EnergyParametersConstantsBE.WarmSpace3_ParameterName))
            {
                isSet3 = element.SetParameterValue(EnergyParametersConstantsBE.WarmSpace3_ParameterName, value);
            }

            // The writes are stored in separate variables before being combined, so all of them
            // are attempted. Folding them into one short-circuiting || expression would skip the
            // later writes once an earlier one succeeded.
            bool isSet1 = element.SetParameterValue(EnergyParametersConstantsBE.WarmSpace1_ParameterName, value);
            bool isSet2 = element.SetParameterValue(EnergyParametersConstantsBE.WarmSpace2_ParameterName, value);

            // True if any write succeeded. For example, if only the second parameter exists on the
            // element, isSet2 alone makes the result true.
            if (isSet1 || isSet2 || isSet3)
            {
                isSet = true;
            }

            return isSet;
        }
        #endregion

        #region Парметры различных факторов, действующих в помещении

        /// <summary>
        /// Has the space derive Qgain and then Fi_gain, in that order, and writes both values onto
        /// the spatial element.
        /// </summary>
        private void SetGain(ref agaEnergyAnalysisSpace space)
        {
            try
            {
                var element = space.SpatialElement;

                space.SetQgain();
                space.SetFi_gain();
                SetParameterQ(element, EnergyParametersConstantsBE.Qgain_ParameterName, space.Qgain);
                SetParameterFi(element, EnergyParametersConstantsBE.Fi_gain_ParameterName, space.Fi_gain);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Rebuilds the space's Fi_sol and Fi_sop from its openings and surfaces. It then adds the
        /// inner-source contribution, derives Fi_gain and writes all three values to the spatial
        /// element.
        /// </summary>
        public void SetFiGain(ref agaEnergyAnalysisSpace space)
        {
            try
            {
                var element = space.SpatialElement;

                // The totals start from zero in locals, so earlier values on the space are
                // replaced rather than added to.
                double Fi_sol = 0;
                double Fi_sop = 0;

                foreach (var surface in space.Surfaces)
                {
                    foreach (var opening in surface.Openings)
                    {
                        // A ref argument must be a variable of exactly the parameter type, so each
                        // opening or surface is first put into a local of type agaDataBase. Its
                        // values are then read back from that local.
                        var opening_base = (agaDataBase) opening;
                        SetFi_sol(ref opening_base);
                        
                        // For example, a surface with openings at 100 and 50 and its own Fi_sol of
                        // 20 adds 170 to the space total.
                        Fi_sol += opening_base.Fi_sol;
                        Fi_sop += opening_base.Fi_sop;
                    }

                    var surface_base = (agaDataBase) surface;
                    SetFi_sol(ref surface_base);
                    
                    Fi_sol += surface_base.Fi_sol;
                    Fi_sop += surface_base.Fi_sop;
                }

                // Fi_sol and Fi_sop are stored on the space before SetInnerSourcesFi and
                // GetFi_gain run. That way both calls see the current solar totals rather than
                // stale ones.
                space.Fi_sol = Fi_sol;
                space.Fi_sop = Fi_sop;

                SetInnerSourcesFi(ref space);

                space.Fi_gain = space.GetFi_gain();
                SetParameterFi(element, EnergyParametersConstantsBE.Fi_gain_ParameterName, space.Fi_gain);
                SetParameterFi(element, EnergyParametersConstantsBE.Fi_sol_ParameterName, space.Fi_sol);
                SetParameterFi(element, EnergyParametersConstantsBE.Fi_sop_ParameterName, space.Fi_sop);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Has the element compute its own gain values, then copies the total, _wd and _we into the
        /// caller's variables. If SetQgain throws, none of the three variables is changed.
        /// </summary>
        private void CalculateQgain4Element(agaDataBase baseElement, ref double Qgain, ref double Qgain_wd, ref double Qgain_we)
        {
            try
            {
                baseElement.SetQgain();

                Qgain = baseElement.Qgain;
                Qgain_wd = baseElement.Qgain_wd;
                Qgain_we = baseElement.Qgain_we;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sums the solar heat of every opening and surface into the space, has the space derive
        /// Qsol, and writes Qso, Qsol and Fi_sol to the spatial element.
        /// </summary>
        private void SetSolQ(ref agaEnergyAnalysisSpace space)
        {
            try
            {
                var element = space.SpatialElement;

                // These fields are accumulated with += directly on the space. Without this reset,
                // running the method a second time would double the totals.
                space.Qso = 0;
                space.Qso_wd = 0;
                space.Qso_we = 0;
                space.Fi_sol = 0;

                foreach (var surface in space.Surfaces)
                {
                    foreach (var opening in surface.Openings)
                    {
                        var opening_base = (agaDataBase) opening;
                        CalculateQsol4Element(ref opening_base);

                        space.Qso += opening_base.Qso;
                        space.Qso_wd += opening_base.Qso_wd;
                        space.Qso_we += opening_base.Qso_we;

                        // Only Fi_sol is summed here. Fi_sop on the space keeps whatever value
                        // SetFiGain last gave it.
                        space.Fi_sol += opening_base.Fi_sol;
                    }

                    var surface_base = (agaDataBase) surface;
                    
                    CalculateQsol4Element(ref surface_base);

                    space.Qso += surface_base.Qso;
                    space.Qso_wd += surface_base.Qso_wd;
                    space.Qso_we += surface_base.Qso_we;

                    space.Fi_sol += surface_base.Fi_sol;
                }

                // SetQsol is called only after the Qso totals are complete, so it sees the sum
                // over all openings and surfaces.
                space.SetQsol();

                // Qso and Fi_sol are written to the spatial element only after the loop, so the
                // element never holds a partial sum.
                SetParameterQ(element, EnergyParametersConstantsBE.Qso_ParameterName, space.Qso);
                SetParameterQ(element, EnergyParametersConstantsBE.Qsol_ParameterName, space.Qsol);
                SetParameterFi(element, EnergyParametersConstantsBE.Fi_sol_ParameterName, space.Fi_sol);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Computes one opening's or surface's solar heat for the usage and weekend day counts. It
        /// stores the results on the data object and writes Qso and Orientation onto the element it
        /// came from.
        /// </summary>
        private void CalculateQsol4Element(ref agaDataBase baseElement)
        {
            try
            {
                var element = baseElement.OriginatingElement;

                // Fi_sol is refreshed first, so the heat values below use the current value rather
                // than an earlier one.
                SetFi_sol(ref baseElement);
                var Fi_sol_element = baseElement.Fi_sol;
                // Both parts multiply Fi_sol by a day count, by 24 and by 10^-3. For example, with
                // Fi_sol 500, 22 usage days and 8 weekend days, Qso_wd is 264 and Qso_we is 96.
                var Qso_element_wd = Fi_sol_element * _UsageDaysPerMonth * 24 * Math.Pow(10, -3);
                var Qso_element_we = Fi_sol_element * _WeekendDaysPerMonth * 24 * Math.Pow(10, -3);
                // The total is the sum of the two parts, 360 in the example above. A zero Fi_sol
                // gives zero for all three.
                var Qso_element = Qso_element_wd + Qso_element_we;

                baseElement.Qso = Qso_element;
                baseElement.Qso_wd = Qso_element_wd;
                baseElement.Qso_we = Qso_element_we;

                // Writing on the originating element gives each opening and surface its own Qso
                // and orientation, separate from the space totals written by SetSolQ.
                SetParameterQ(element, EnergyParametersConstantsBE.Qso_ParameterName, baseElement.Qso);
                element.SetParameterValue(EnergyParametersConstantsBE.Orientation_ParameterName, baseElement.Orientation);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
