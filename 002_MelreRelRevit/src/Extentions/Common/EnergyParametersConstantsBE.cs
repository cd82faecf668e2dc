/*
 * Holds the parameter names the energy tools look up, mostly as public static strings so some can
 * be replaced at run time. Six space properties each have three name slots: a Lithuanian literal,
 * an English literal, and a third slot. The third slot stays null until SetConstantsFromPackage
 * fills it from the current component's parameters. A few names come from Revit's LabelUtils, so
 * they follow the running session's UI language. Single-letter const codes describe base element
 * exposure, type and orientation.
 */
using MelreRel.Revit.BuildingEnergy;


using Autodesk.Revit.DB;

namespace MelreRel.Revit.Extentions.Common
{
    /// <summary>
    /// Every field initializer, the LabelUtils calls included, runs when the type is initialized,
    /// before the first static field is read. If a Revit API call there throws, every later access
    /// fails with TypeInitializationException.
    /// </summary>
    public class EnergyParametersConstantsBE
    {
        /// <summary>
        /// The first two slots of each triple are fixed literals. The third is reset to null and
        /// refilled by SetConstantsFromPackage from the component parameter MechanicalVentilation.
        /// </summary>
        public static string MechanicalVentilation1_ParameterName = "Mechaninis vėdinimas";
        public static string MechanicalVentilation2_ParameterName = "Mechanical ventilation";
        public static string MechanicalVentilation3_ParameterName = null;

        /// <summary>
        /// Same triple pattern; slot three comes from the component parameter UtilitySpace and
        /// stays null when that value is null or empty.
        /// </summary>
        public static string UtilitySpace1_ParameterName = "Pagalbinė patalpa";
        public static string UtilitySpace2_ParameterName = "Utility space";
        public static string UtilitySpace3_ParameterName = null;

        /// <summary>
        /// Slot three is taken from the component parameter SpaceType.
        /// </summary>
        public static string SpaceType1_ParamName = "Patalpos Tipas";
        public static string SpaceType2_ParamName = "Special Mark";
        public static string SpaceType3_ParameterName = null;
        /// <summary>
        /// A value, not a parameter name. It shares the letter T with baseElementOrientation_Top
        /// but is a separate field, so changing one leaves the other as it is.
        /// </summary>
        public static string SpaceType_Value_T = "T";

        /// <summary>
        /// Slot three is filled from the component parameter SupplyAirHeated.
        /// </summary>
        public static string SupplyAirHeated1_ParameterName = "Rekuperacija";
        public static string SupplyAirHeated2_ParameterName = "Supply air heated";
        public static string SupplyAirHeated3_ParameterName = null;

        /// <summary>
        /// Slot three is filled from the component parameter HeatedSpace.
        /// </summary>
        public static string HeatedSpace1_ParameterName = "Šildoma Patalpa";
        public static string HeatedSpace2_ParameterName = "Heated space";
        public static string HeatedSpace3_ParameterName = null;

        /// <summary>
        /// Slot three is filled from the component parameter WarmSpace.
        /// </summary>
        public static string WarmSpace1_ParameterName = "Šilta patalpa";
        public static string WarmSpace2_ParameterName = "Warm space";
        public static string WarmSpace3_ParameterName = null;

        #region Element parameters (Added 2021.02.15)
        /// <summary>
        /// These strings hold Greek letters and subscripts as Unicode. SelectPsiValue compares the
        /// Psi names to column names with ==, an exact ordinal match, so a look-alike character or
        /// another Unicode normalization would not match.
        /// </summary>
        public static string alpha0_ParameterName = "α0";
        public static string alpha_ParameterName = "α";
        public static string alphaH_ParameterName = "αH";
        public static string gama_ParameterName = "γ";
        public static string gama_wd_ParameterName = "γ_wd";
        public static string gama_we_ParameterName = "γ_we";
        /// <summary>
        /// The Delta names differ only by their endings (kh, kh0, kh10, kh30), and each is a
        /// distinct name of its own.
        /// </summary>
        public static string Delta_kh_ParameterName = "Δkh";
        public static string Delta_kw0_ParameterName = "Δkw0";
        public static string Delta_kw6_ParameterName = "Δkw6";
        public static string Delta_ko_ParameterName = "Δko";
        public static string Delta_kh0_ParameterName = "Δkh0";
        public static string Delta_kh10_ParameterName = "Δkh10";
        public static string Delta_kh30_ParameterName = "Δkh30";
        public static string LiamdaGR_ParameterName = "λgr";
        public static string Liamda_h_ParameterName = "λh";
        public static string Liamda_v_ParameterName = "λv";
        public static string EtaHr_ParameterName = "ηhr";
        public static string EtaGnh_ParameterName = "ηgnh";
        public static string EtaGnh_wd_ParameterName = "ηgnh_wd";
        public static string EtaGnh_we_ParameterName = "ηgnh_we";
        public static string EtaGnc_ParameterName = "ηgnc";
        public static string EtaGnc_wd_ParameterName = "ηgnc_wd";
        public static string EtaGnc_we_ParameterName = "ηgnc_we";
        /// <summary>
        /// SelectPsiValue branches on these five Psi names. For walls, Ψ, Ψ_s and Ψ_c choose one
        /// set of groups, while Ψ_b and Ψ_gf choose another. UpdateElements also handles Ψ_c apart
        /// from the rest, averaging two selections.
        /// </summary>
        public static string Psi_ParameterName = "Ψ";
        public static string Psi_c_ParameterName = "Ψ_c";
        public static string Psi_s_ParameterName = "Ψ_s";
        public static string Psi_gf_ParameterName = "Ψ_gf";
        public static string Psi_b_ParameterName = "Ψ_b";
        public static string Delta_Teta_ic_ParameterName = "Δθic";
        public static string Delta_Teta_ihwd_ParameterName = "Δθihwd";
        public static string Delta_Teta_ihwe_ParameterName = "Δθihwe";
        /// <summary>
        /// Holds θi; the field name does not repeat the symbol, so search by the string when
        /// tracing where it is used.
        /// </summary>
        public static string InternalTemperatureNumeric_ParameterName = "θi";
        public static string Teta_e_ParameterName = "θe";
        public static string Teta_et_ParameterName = "θet";
        public static string TetaEM_ParameterName = "θem";
        public static string TetaIM_ParameterName = "θim";
        public static string Teta_itwe_ParameterName = "θitwe";
        public static string TetaITM_ParameterName = "θitm";
        public static string TetaEMD_ParameterName = "θemd";
        public static string TetaETM_ParameterName = "θetm";
        public static string TetaETMD_ParameterName = "θetmd";
        public static string TetaEMN_ParameterName = "θemn";
        public static string TetaETMN_ParameterName = "θetmn";
        /// <summary>
        /// These use upper-case _WD and _WE suffixes, unlike the lower-case _wd and _we of the Q
        /// names, and == comparisons are case-sensitive.
        /// </summary>
        public static string Teta_it_WD_ParameterName = "θit_WD";
        public static string Teta_it_WE_ParameterName = "θit_WE";
        public static string Tau_ParameterName = "τ";
        public static string Fi_sol_ParameterName = "Φsol";
        public static string Fi_gain_ParameterName = "Φgain";
        public static string Fi_ap_ParameterName = "Φap";
        public static string Fi_oc_ParameterName = "Φoc";
        public static string Fi_sop_ParameterName = "Φsop";
        public static string Fi_em_ParameterName = "Φem";
        public static string Fi_hc_ParameterName = "Φhc";
        public static string Fi_eq_ParameterName = "Φeq";
        public static string ared_ParameterName = "ared";
        /// <summary>
        /// From here on, several names are English phrases with spaces and capitals. Exact-match
        /// comparisons need exactly this spelling.
        /// </summary>
        public static string AnnualUsageDays_ParameterName = "Annual Usage Days";
        public static string DailyUsageTime_ParameterName = "Daily Usage Time";
        public static string UsageDaysPerWeek_ParameterName = "Usage Days per Week";
        public static string DailyHeatingHours_ParameterName = "Daily Heating Hours";
        public static string DailyHVACHours_ParameterName = "Daily HVAC Hours";
        public static string DailyHVACHoursWeekend_ParameterName = "Daily HVAC Hours Weekend";
        public static string DailyHeatingHoursWeekend_ParameterName = "Daily Heating Hours Weekend";
        public static string DaysPerMonth_ParameterName = "Days per Month";
        public static string fel_ParameterName = "fel";
        public static string fp_ParameterName = "fp";
        public static string AreaPerson_ParameterName = "Area Person";
        public static string Apd_ParameterName = "Apd";
        public static string bu_ParameterName = "bu";
        public static string Dh_ParameterName = "Dh";
        public static string d_h_ParameterName = "d_h";
        public static string Dkc_ParameterName = "Dkc";
        public static string dt_ParameterName = "dt";
        public static string Dv_ParameterName = "Dv";
        public static string d_v_ParameterName = "d_v";
        public static string dw_ParameterName = "dw";
        public static string EnergyAnalysis_ParameterName = "Energy Analysis";
        public static string FloorNumber_ParameterName = "Floor Number";
        public static string GroundElevation_ParameterName = "Ground Elevation";
        public static string MaximumElevation_ParameterName = "Maximum Elevation";
        public static string Am_ParameterName = "Am";
        public static string Cm_ParameterName = "Cm";
        public static string Ff_ParameterName = "Ff";
        public static string Fs_ParameterName = "Fs";
        public static string Fv_ParameterName = "Fv";
        public static string Fc_ParameterName = "Fc";
        public static string Fw_ParameterName = "Fw";
        public static string g_ParameterName = "g";
        public static string Hde_ParameterName = "Hde";
        public static string Hel_ParameterName = "Hel";
        public static string Hev_ParameterName = "Hev";
        public static string Hin_ParameterName = "Hin";
        public static string Hg_ParameterName = "Hg";
        public static string Hge_ParameterName = "Hge";
        public static string Hgi_ParameterName = "Hgi";
        public static string Hnv_ParameterName = "Hnv";
        public static string Htr_ParameterName = "Htr";
        public static string Hve_ParameterName = "Hve";
        public static string Hpsi_ParameterName = "Hψ";
        public static string Is_ParameterName = "Is";
        public static string k_ParameterName = "k";
        public static string ka_ParameterName = "ka";
        public static string k_d1_ParameterName = "k_d1";
        public static string k_d2_ParameterName = "k_d2";
        public static string ki_ParameterName = "ki";
        public static string ke_ParameterName = "ke";
        public static string krh_ParameterName = "krh";
        public static string Month_ParameterName = "Month";
        public static string NumberOfFloors_ParameterName = "Number of Floors";
        public static string nin_ParameterName = "nin";
        public static string ntv_ParameterName = "ntv";
        public static string ntvp_ParameterName = "ntvp";
        public static string n_ParameterName = "n";
        public static string Inclination_ParameterName = "Inclination";
        public static string Infiltration_ParameterName = "Calculate Infiltration";
        public static string Orientation_ParameterName = "Orientation";
        public static string P_ParameterName = "P";
        public static string Ph_ParameterName = "Ph";
        public static string Prh_ParameterName = "Prh";
        public static string Pev_ParameterName = "Pev";
        public static string Pin_ParameterName = "Pin";
        public static string Pde_ParameterName = "Pde";
        public static string Pnv_ParameterName = "Pnv";
        public static string Pel_ParameterName = "Pel";
        public static string Pg_ParameterName = "Pg";
        public static string Ppsi_ParameterName = "Pψ";
        /// <summary>
        /// Most Q quantities come as a triple: a base name plus variants ending in _wd and _we,
        /// each a separate name. Qca, Qcu, Qha and Qhu have no such variants.
        /// </summary>
        public static string Q_ParameterName = "Q";
        public static string Q_wd_ParameterName = "Q_wd";
        public static string Q_we_ParameterName = "Q_we";
        public static string Qap_ParameterName = "Qap";
        public static string Qap_wd_ParameterName = "Qap_wd";
        public static string Qap_we_ParameterName = "Qap_we";
        public static string Qc_ParameterName = "Qc";
        public static string Qca_ParameterName = "Qca";
        public static string Qcu_ParameterName = "Qcu";
        public static string Qc_wd_ParameterName = "Qc_wd";
        public static string Qc_we_ParameterName = "Qc_we";
        public static string Qde_ParameterName = "Qde";
        public static string Qde_wd_ParameterName = "Qde_wd";
        public static string Qde_we_ParameterName = "Qde_we";
        public static string Qel_ParameterName = "Qel";
        public static string Qel_wd_ParameterName = "Qel_wd";
        public static string Qel_we_ParameterName = "Qel_we";
        public static string Qem_ParameterName = "Qem";
        public static string Qem_wd_ParameterName = "Qem_wd";
        public static string Qem_we_ParameterName = "Qem_we";
        public static string Qeq_ParameterName = "Qeq";
        public static string Qeq_wd_ParameterName = "Qeq_wd";
        public static string Qeq_we_ParameterName = "Qeq_we";
        public static string Qev_ParameterName = "Qev";
        public static string Qev_wd_ParameterName = "Qev_wd";
        public static string Qev_we_ParameterName = "Qev_we";
        public static string Qg_ParameterName = "Qg";
        public static string Qg_wd_ParameterName = "Qg_wd";
        public static string Qg_we_ParameterName = "Qg_we";
        public static string Qh_ParameterName = "Qh";
        public static string Qha_ParameterName = "Qha";
        public static string Qhu_ParameterName = "Qhu";
        public static string Qh_wd_ParameterName = "Qh_wd";
        public static string Qh_we_ParameterName = "Qh_we";
        public static string Qhw_ParameterName = "Qhw";
        public static string Qhw_wd_ParameterName = "Qhw_wd";
        public static string Qhw_we_ParameterName = "Qhw_we";
        public static string Qgain_ParameterName = "Qgain";
        public static string Qgain_wd_ParameterName = "Qgain_wd";
        public static string Qgain_we_ParameterName = "Qgain_we";
        public static string Qin_ParameterName = "Qin";
        public static string Qin_wd_ParameterName = "Qin_wd";
        public static string Qin_we_ParameterName = "Qin_we";
        public static string Qint_ParameterName = "Qint";
        public static string Qint_wd_ParameterName = "Qint_wd";
        public static string Qint_we_ParameterName = "Qint_we";
        public static string Qnv_ParameterName = "Qnv";
        public static string Qnv_wd_ParameterName = "Qnv_wd";
        public static string Qnv_we_ParameterName = "Qnv_we";
        public static string Qoc_ParameterName = "Qoc";
        public static string Qoc_wd_ParameterName = "Qoc_wd";
        public static string Qoc_we_ParameterName = "Qoc_we";
        public static string Qso_ParameterName = "Qso";
        public static string Qso_wd_ParameterName = "Qso_wd";
        public static string Qso_we_ParameterName = "Qso_we";
        public static string Qsol_ParameterName = "Qsol";
        public static string Qsol_wd_ParameterName = "Qsol_wd";
        public static string Qsol_we_ParameterName = "Qsol_we";
        public static string Qsop_ParameterName = "Qsop";
        public static string Qsop_wd_ParameterName = "Qsop_wd";
        public static string Qsop_we_ParameterName = "Qsop_we";
        public static string Qpsi_ParameterName = "Qψ";
        public static string Qpsi_wd_ParameterName = "Qψ_wd";
        public static string Qpsi_we_ParameterName = "Qψ_we";
        public static string Qve_ParameterName = "Qve";
        public static string Qve_wd_ParameterName = "Qve_wd";
        public static string Qve_we_ParameterName = "Qve_we";
        public static string Qtr_ParameterName = "Qtr";
        public static string Qtr_wd_ParameterName = "Qtr_wd";
        public static string Qtr_we_ParameterName = "Qtr_we";
        public static string qel_ParameterName = "qell";
        public static string qop_ParameterName = "qop";
        public static string qot_ParameterName = "qot";
        /// <summary>
        /// Revit's label for the built-in department parameter, read at type initialization, so it
        /// is the name in the session's UI language. SetConstantsFromPackage reads it again.
        /// </summary>
        public static string Department_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_DEPARTMENT);
        /// <summary>
        /// Same for the built-in area parameter; SetConstantsFromPackage also re-reads this one.
        /// </summary>
        public static string Area_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_AREA);
        /// <summary>
        /// The area label with a trailing U appended; a label of Area gives AreaU. It is set only
        /// at type initialization.
        /// </summary>
        public static string AreaU_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_AREA) + "U";
        public static string Rse_ParameterName = "Rse";
        public static string Rsi_ParameterName = "Rsi";
        public static string Set_back_mode_ParameterName = "Set-back mode";
        public static string td_ParameterName = "td";
        public static string U_ParameterName = "U";
        public static string U_Value_ParameterName = "U-Value";
        /// <summary>
        /// SelectPsiValue reads and writes these two names. The wall type is read as an integer
        /// defaulting to -1 and written as an id from 1 to 4. The thickness is converted between
        /// meters and Revit's stored value.
        /// </summary>
        public static string Wall_Type_ParameterName = "Wall_Type";
        public static string Insulation_Thickness_ParameterName = "Insulation_Thickness";

        /// <summary>
        /// Bendra apsaugotos patalpos šilumos apkrova (VAC) [W]
        /// This parameter is shared with Revit
        /// </summary>
        public static string DesignHeatingLoad_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD);

        /// <summary>
        /// Bendra apsaugotos patalpos vėsinimo apkrova (VAC) [W]
        /// This parameter is shared with Revit
        /// </summary>
        public static string DesignCoolingLoad_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD);
        /// <summary>
        /// θit without a suffix; a separate name from θit_WD and θit_WE.
        /// </summary>
        public static string Teta_it_ParameterName = "θit";
        public static string DepartmentAnalysis_ParameterName = "Department Analysis";
        public static string SpaceAnalysis_ParameterName = "Space Analysis";
        public static string HeatingSeasonDays_ParameterName = "Heating Season Days";
        public static string HeatingSeasonStartDate_ParameterName = "Heating Season Start Date";
        public static string HeatingSeasonEndDate_ParameterName = "Heating Season End Date";
        #endregion

        /// <summary>
        /// An instance field starting as an empty string; every other member here is static or
        /// const.
        /// </summary>
        private string _buildingType = string.Empty;

        // All possible Ls: conductivity types
        public enum ConductivityType2
        {
            /// <summary>
            /// The values are the distinct powers of two 1, 2, 4 and 8, so a bitwise OR of any mix
            /// stays unambiguous; Area | Height gives 9.
            /// </summary>
            Area = 1,
            Perimeter = 2,
            Length = 4,
            Height = 8
        }

        /// <summary>
        /// Const values are copied into the calling code at compile time, so changing a letter
        /// needs its users rebuilt. The exposure codes are I, E and U.
        /// </summary>
        public const string baseElementExposure_Interior = "I";
        public const string baseElementExposure_Exterior = "E";
        public const string baseElementExposure_Underground = "U";
        /// <summary>
        /// The element type codes are F, R and W, each a single upper-case letter.
        /// </summary>
        public const string baseElementType_Floor = "F";
        public const string baseElementType_Roof = "R";
        public const string baseElementType_Wall = "W";
        /// <summary>
        /// The orientation codes are T and B. T is also the value of SpaceType_Value_T, so the
        /// string alone does not show which field it came from.
        /// </summary>
        public const string baseElementOrientation_Top = "T";
        public const string baseElementOrientation_Bottom = "B";

        /// <summary>
        /// Resets and refills the third name slot of all six space properties from
        /// CurrentComponent.Component, then re-reads the Department and Area labels. Each slot is
        /// nulled first, so a value left by an earlier call is dropped when the new component lacks
        /// it. The component must be loadable; CheckCurrentPackageAndSoftware.Check tests this by
        /// reading it.
        /// </summary>
        internal static void SetConstantsFromPackage()
        {
            // Example: a WarmSpace value of "" fails the IsNullOrEmpty test, so the slot stays
            // null rather than holding an empty name.
            WarmSpace3_ParameterName = null;
            var WarmSpace = CurrentComponent.Component.Parameters.GetValue("WarmSpace");
            if (!string.IsNullOrEmpty(WarmSpace))
            {
                WarmSpace3_ParameterName = WarmSpace;
            }

            UtilitySpace3_ParameterName = null;
            var UtilitySpace = CurrentComponent.Component.Parameters.GetValue("UtilitySpace");
            if (!string.IsNullOrEmpty(UtilitySpace))
            {
                UtilitySpace3_ParameterName = UtilitySpace;
            }

            HeatedSpace3_ParameterName = null;
            var HeatedSpace = CurrentComponent.Component.Parameters.GetValue("HeatedSpace");
            if (!string.IsNullOrEmpty(HeatedSpace))
            {
                HeatedSpace3_ParameterName = HeatedSpace;
            }

            MechanicalVentilation3_ParameterName = null;
            var MechanicalVentilation = CurrentComponent.Component.Parameters.GetValue("MechanicalVentilation");
            if (!string.IsNullOrEmpty(MechanicalVentilation))
            {
                MechanicalVentilation3_ParameterName = MechanicalVentilation;
            }

            SupplyAirHeated3_ParameterName = null;
            var SupplyAirHeated = CurrentComponent.Component.Parameters.GetValue("SupplyAirHeated");
            if (!string.IsNullOrEmpty(SupplyAirHeated))
            {
                SupplyAirHeated3_ParameterName = SupplyAirHeated;
            }

            SpaceType3_ParameterName = null;
            var SpaceType = CurrentComponent.Component.Parameters.GetValue("SpaceType");
            if (!string.IsNullOrEmpty(SpaceType))
            {
                SpaceType3_ParameterName = SpaceType;
            }

            // Only these two labels are refreshed; AreaU and the design load names keep the text
            // read at type initialization.
            Department_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_DEPARTMENT);
            Area_ParameterName = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_AREA);
        }
    }
}
