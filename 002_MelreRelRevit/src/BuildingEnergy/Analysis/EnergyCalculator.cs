/*
 * Prepares inputs for a building energy calculation in a Revit document and derives the internal
 * temperatures of each space. The constructors bind the calculator to the active document and to
 * an optional energy data set. Init then reads the calculation standard, coefficients, usage
 * schedule and temperatures from the project information parameters into private fields,
 * converting Revit internal units to metric or Celsius where needed.
 * GetSpaceElementTeta_it_Parameters later uses those fields, so the public flags must be set
 * before Init, and Init must return true before the per-space temperatures are computed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Analysis;
using Document = Autodesk.Revit.DB.Document;
using MelreRel.ElementUtils;
using MelreRel.Revit.UnitUtilities;
using DocumentRefreshUtils = MelreRel.ElementUtils.DocumentRefreshUtils;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Normatives;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        #region Properties
        
        /// <summary>
        /// Static, so it is shared by every instance. When true, Init calls SetNullValues on the
        /// energy data before it regenerates the document.
        /// </summary>
        public static bool WriteParameterQ;
        /// <summary>
        /// Read only inside Init, so it must be set before Init is called. When true, Init loads
        /// the fel and fp normative tables and fails if either one cannot be loaded.
        /// </summary>
        public bool UseFiGain4Unheated = false;
        public bool CoolingP;

        /// <summary>
        /// Chooses in Init between a whole heating season and the single calendar month given by
        /// the Month parameter. It must be set before Init.
        /// </summary>
        public bool SeasonCalculation;

        #endregion Properties
        
        #region private variables
        
        IsCalculator _IsCalculator;
        private EnergyData.agaEnergyData _energyData;
        List<SpatialElement> _spatialElements;
        private UIApplication _uiApp;
        private Document _document;
        private IList<EnergyAnalysisSpace> _spaces;
        private List<EnergySurfacesData>  _listToRoom;
        /// <summary>
        /// First space-separated word of the project's calculation standard parameter. The
        /// per-space method compares it case-sensitively with "STR", "DIN" and "ISO".
        /// </summary>
        private string _calculationStandard;
        
        private double _MaximumElevation;
        /// <summary>
        /// One watt expressed in Revit internal units.
        /// </summary>
        private double _1Watt = 1.0.DUT_WATTS_ToApi();
        
        private double _Apd;
        /// <summary>
        /// Outdoor temperature in internal units, while _teta_et_Celcius holds the same value in
        /// Celsius. Init fills both in either temperature branch.
        /// </summary>
        private double _tetaE;
        private double _m;
        private double _qel;
        private double _qop;
        private double _qot;
        private double _teta_et_Celcius;
        private double _tetaEMCelcius;
        private double _tetaEMDCelcius;
        private double _tetaIMCelcius;
        private double _tetaEMNCelcius;
        
        private double _td;
        private double _etaHr;
        private double _k_d1;
        private double _k_d2;
        private double _liamdaGR;
        private double _nin;
        private double _ntv;
        private double _ntvp;
        private double _numberOfFloors;
        private int _month;
        private int _year;

        private double _Delta_kw0;
        private double _Delta_kw6;
        private double _Delta_ko;
        private double _Delta_kh0;
        private double _Delta_kh10;
        private double _Delta_kh30;
        private double _delta;
        private double _krh;
        private double _AnnualUsageDays;
        private double _DailyUsageTime;
        private double _UsageDaysPerWeek;
        private double _DailyHeatingHours;
        private double _DailyHVACHours;
        private double _DailyHVACHoursWeekend;
        private double _DailyHeatingHoursWeekend;
        /// <summary>
        /// In season mode this holds the length of the heating season in days rather than the
        /// length of a month.
        /// </summary>
        private double _DaysPerMonth;
        private double _UsageDaysPerMonth;
        private double _WeekendDaysPerMonth;
        /// <summary>
        /// Divisor used to spread the annual usage days and non-usage days over the days of the
        /// chosen month.
        /// </summary>
        private double _DaysPerYear = 365.0;
        private double _Delta_Teta_ihwd_Celcius;
        private double _Delta_Teta_ic_Celcius;
        private double _Delta_Teta_ihwe_Celcius;

        private bool _Set_back_mode;
        private NormativeData _nd_fel;
        private NormativeData _nd_fp;
        private bool bDepartmentAnalysis;
        private bool bSpaceAnalysis;
        private DataTable _calculationResults;
        private TetaCalculationMethodEnum _tetaCalculationMethod;
        private const double c = 0.279d;
        private const double roi = 1.2d;
        #endregion private variables

        /// <summary>
        /// Takes the document from the active UI document, so a document must be open when the
        /// calculator is constructed.
        /// </summary>
        public EnergyCalculator(UIApplication uiApp, TetaCalculationMethodEnum tetaCalculationMethod)
        {
            _uiApp = uiApp;
            _document = uiApp.ActiveUIDocument.Document;
            _tetaCalculationMethod = tetaCalculationMethod;
        }
        /// <summary>
        /// Without an energy data set, Init still reads every parameter but ends by returning
        /// false.
        /// </summary>
        public EnergyCalculator(UIApplication uiApp, agaEnergyData energyData, TetaCalculationMethodEnum tetaCalculationMethod) : this(uiApp, tetaCalculationMethod)
        {
            _energyData = energyData;
        }

        #region Initial Funkcion

        /// <summary>
        /// Any exception thrown while reading is caught below: its message is shown and false is
        /// returned. Early returns show a localized message key first. Fields assigned before a
        /// failure keep their new values.
        /// </summary>
        public bool Init(string libraryLocation, bool _firstRound)
        {

            try
            {
                ProjectInfo projectInfo =  _document.ProjectInformation;
                string standardName = ParameterUtilsAc.GetParameterValueString(projectInfo, CalculationStandard.CalculationStandard_ParameterName);
                
                if (string.IsNullOrEmpty(standardName))
                {
                    UtilitiesBE.ShowMessage("message009");
                    return false;
                }
                
                // A standard name such as "DIN 4108" is reduced to "DIN". A name that begins with
                // a space gives an empty first word, which is rejected just below.
                _calculationStandard = standardName.Split(' ')[0];
                
                if (string.IsNullOrEmpty(_calculationStandard))
                {
                    UtilitiesBE.ShowMessage("message009");
                    return false;
                }
                
                _k_d1 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.k_d1_ParameterName);
                _k_d2 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.k_d2_ParameterName);
                _liamdaGR = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.LiamdaGR_ParameterName);
                _etaHr = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.EtaHr_ParameterName);
                _td = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.td_ParameterName);
                _nin = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.nin_ParameterName);
                _ntv = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.ntv_ParameterName);
                _ntvp = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.ntvp_ParameterName);

                // Both integer reads fall back to 0 when the parameter cannot be read.
                _numberOfFloors = ParameterUtilsAc.GetParameterValueAsInteger(projectInfo, EnergyParametersConstantsBE.NumberOfFloors_ParameterName, 0);
                _month = ParameterUtilsAc.GetParameterValueAsInteger(projectInfo, EnergyParametersConstantsBE.Month_ParameterName, 0);
                _year = DateTime.Now.Year;

                _m = _month ;

                _Delta_kw0 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_kw0_ParameterName);
                _Delta_kw6 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_kw6_ParameterName);
                _Delta_ko = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_ko_ParameterName);
                _Delta_kh0 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_kh0_ParameterName);
                _Delta_kh10 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_kh10_ParameterName);
                _Delta_kh30 = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_kh30_ParameterName);
                _delta = 2.0;

                var apd = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Apd_ParameterName);
                // Apd, qel and qop are stored in Revit internal units and converted here to square
                // metres and W/m². Note that qot is kept unconverted.
                _Apd = apd.DUT_SQUARE_METERS_FromApi();
                var qel = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.qel_ParameterName);
                _qel = qel.DUT_WATTS_PER_SQUARE_METER_FromApi();
                var qop = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.qop_ParameterName);
                _qop = qop.DUT_WATTS_PER_SQUARE_METER_FromApi();
                _qot = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.qot_ParameterName);

                // A qot below 0.1 is treated as unset and stops Init.
                if (_qot < 0.1)
                {
                    UtilitiesBE.ShowMessage("message018", EnergyParametersConstantsBE.qot_ParameterName);
                    return false;
                }

                if (UseFiGain4Unheated)
                {
                    _nd_fel = NormativeData.Init_PV_A(_uiApp, libraryLocation, EnergyParametersConstantsBE.fel_ParameterName);
                    if (_nd_fel == null)
                    {
                        UtilitiesBE.ShowMessage("message007", EnergyParametersConstantsBE.fel_ParameterName);
                        return false;
                    }
                    _nd_fp = NormativeData.Init_PV_A(_uiApp, libraryLocation, EnergyParametersConstantsBE.fp_ParameterName);
                    if (_nd_fp == null)
                    {
                        UtilitiesBE.ShowMessage("message007", EnergyParametersConstantsBE.fp_ParameterName);
                        return false;
                    }
                }

                // Get_krh returns the raw internal value, or 0 when it cannot be read. The
                // conversion to W/m² happens here.
                _krh = Get_krh().DUT_WATTS_PER_SQUARE_METER_FromApi();
                _AnnualUsageDays = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.AnnualUsageDays_ParameterName);
                _DailyUsageTime = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.DailyUsageTime_ParameterName);
                _UsageDaysPerWeek = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.UsageDaysPerWeek_ParameterName);
                _DailyHeatingHours = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.DailyHeatingHours_ParameterName);
                _DailyHVACHours = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.DailyHVACHours_ParameterName);
                _DailyHeatingHoursWeekend = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.DailyHeatingHoursWeekend_ParameterName);
                _DailyHVACHoursWeekend = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.DailyHVACHoursWeekend_ParameterName);
                
                if (SeasonCalculation)
                {
                    _DaysPerMonth = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.HeatingSeasonDays_ParameterName);
                    // Converts the season into months of 30.5 days and counts the non-usage days
                    // of each week over four weeks per month. For example, 183 days and 5 usage
                    // days per week give 6 months and (7 − 5) × 4 × 6 = 48 weekend days. That
                    // leaves 135 usage days, and this figure replaces _AnnualUsageDays.
                    double monthsInSeason = _DaysPerMonth / 30.5;
                    double weekendDaysInSeason = (7 - _UsageDaysPerWeek) * 4 * monthsInSeason;
                    _AnnualUsageDays = _DaysPerMonth - weekendDaysInSeason;
                    _UsageDaysPerMonth = _AnnualUsageDays;
                    _WeekendDaysPerMonth = weekendDaysInSeason;
                }

                else
                {
                    // This needs _month to be 1..12. The parameter falls back to 0 when it is
                    // unset, and then DaysInMonth throws, the catch shows the error, and Init
                    // returns false.
                    _DaysPerMonth = DateTime.DaysInMonth(_year, _month);
                    // Spreads the year's usage and non-usage days over the month in proportion to
                    // its length. For example, 250 annual usage days in a 31-day month give 250 /
                    // 365 × 31 ≈ 21.23 usage days and 115 / 365 × 31 ≈ 9.77 other days.
                    _UsageDaysPerMonth = _AnnualUsageDays / _DaysPerYear * _DaysPerMonth;
                    _WeekendDaysPerMonth = (_DaysPerYear - _AnnualUsageDays) / _DaysPerYear * _DaysPerMonth;
                }

                _Set_back_mode = ParameterUtilsAc.GetParameterValueAsBooleanNotNullable(projectInfo, EnergyParametersConstantsBE.Set_back_mode_ParameterName);

                switch (_tetaCalculationMethod)
                {
                    // The HVAC temperature parameters are stored in internal units, so each one is
                    // converted to Celsius. This is the only branch that reads the three
                    // Delta_Teta setback offsets.
                    case TetaCalculationMethodEnum.HVACTemperature:
                    
                        _tetaE = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Teta_et_ParameterName);
                        _teta_et_Celcius = _tetaE.DUT_CELSIUS_FromApi();
                        var tetaET = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaETM_ParameterName);
                        _tetaEMCelcius = tetaET.DUT_CELSIUS_FromApi();
                    
                        var tetaETD = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaETMD_ParameterName);
                        _tetaEMDCelcius = tetaETD.DUT_CELSIUS_FromApi();
                        
                        var tetaIM = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaITM_ParameterName);
                        _tetaIMCelcius = tetaIM.DUT_CELSIUS_FromApi();

                        var deltaTeta = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_Teta_ihwd_ParameterName);
                        _Delta_Teta_ihwd_Celcius = deltaTeta.DUT_CELSIUS_FromApi();
                        deltaTeta = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_Teta_ic_ParameterName);
                        _Delta_Teta_ic_Celcius = deltaTeta.DUT_CELSIUS_FromApi();
                        deltaTeta = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Delta_Teta_ihwe_ParameterName);
                        _Delta_Teta_ihwe_Celcius = deltaTeta.DUT_CELSIUS_FromApi();
                        break;
                    // The Numeric parameters are read as plain Celsius numbers. Only the outdoor
                    // temperature is converted back to internal units for _tetaE. The three
                    // Delta_Teta offsets are not read here and keep their current values, which is
                    // 0 on a fresh instance.
                    case TetaCalculationMethodEnum.Numeric:
                        _teta_et_Celcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.Teta_e_ParameterName);
                        _tetaE = _teta_et_Celcius.DUT_CELSIUS_ToApi();
                        _tetaEMCelcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaEM_ParameterName);
                        _tetaEMDCelcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaEMD_ParameterName);
                        _tetaIMCelcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaIM_ParameterName);
                        _tetaEMNCelcius = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(projectInfo, EnergyParametersConstantsBE.TetaEMN_ParameterName);
                        break;
                }
                
                // Whichever branch ran, _tetaEMNCelcius ends equal to the outdoor temperature in
                // Celsius.
                _tetaEMNCelcius = _teta_et_Celcius;
                
                // The maximum elevation comes from the energy data set when one is present.
                // Spatial elements are used only when it is absent.
                if (_energyData != null)
                {
                    SetMaximumElevationEnergyData();
                }
                else if (_spatialElements != null)
                    SetMaximumElevationSpatialElements();
                
                bDepartmentAnalysis = ParameterUtilsAc.GetParameterValueAsBooleanNotNullable(_document.ProjectInformation, EnergyParametersConstantsBE.DepartmentAnalysis_ParameterName);
                // When department analysis is on, this creates a text parameter named by
                // Department_ParameterName on MEP spaces, in the Identity Data group.
                if (bDepartmentAnalysis)
                    new MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions.ParameterDefinitions(_uiApp).CreateParametersSpecial(BuiltInCategory.OST_MEPSpaces, EnergyParametersConstantsBE.Department_ParameterName, SpecTypeId.String.Text,
                        GroupTypeId.IdentityData, "");

                bSpaceAnalysis = ParameterUtilsAc.GetParameterValueAsBooleanNotNullable(_document.ProjectInformation, EnergyParametersConstantsBE.SpaceAnalysis_ParameterName);
                
                // This check comes after the parameter creation above. A calculator without energy
                // data can therefore still have created that parameter before it returns false.
                if (_energyData == null )
                    return false;
                if (WriteParameterQ)
                    _energyData.SetNullValues();
                
                // Regenerates the document so that changes made by Init are reflected before the
                // calculation continues.
                DocumentRefreshUtils.RegenerateDocument(_document);
                return true;
            }
            catch (Exception ex)
            {
                UtilitiesBE.ShowText(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns the krh parameter's value in internal units only when the parameter exists, has
        /// a value and stores a double. In every other case it returns 0, and Init cannot tell that
        /// 0 apart from a real zero.
        /// </summary>
        private double Get_krh()
        {
            var projectInfo = _document.ProjectInformation;
            
            var param = ParameterUtilsAc.GetParameter(projectInfo, EnergyParametersConstantsBE.krh_ParameterName);
                
            if (param == null)
                return 0d; //ERROR
            if (!param.HasValue)
                return 0d; //ERROR
            if (param.StorageType == StorageType.Double)
                return param.AsDouble();
            return 0; // ERROR
        }

        #endregion

        #region SpaceElement_Teta_it

        /// <summary>
        /// Get values of θit_WD and θit_WE for an element
        /// </summary>
        /// <param name="space"></param>
        /// <param name="θit_WD"></param>
        /// <param name="θit_WE"></param>
        public void GetSpaceElementTeta_it_Parameters(ref EnergyData.agaEnergyAnalysisSpace space, ref double θit_WD, ref double θit_WE)
        {
            // Both outputs are reset to 0 first, so a standard that is not handled leaves both
            // temperatures at 0. The set-point temperatures for weekdays and weekends are read
            // from the spatial element in Celsius.
            var se = space.SpatialElement;
            
            θit_WD = 0d;
            θit_WE = 0d;
            
            double θit_F = GetTetaCelcius(se);
            double θit_WE_F = GetTetaCelcius(se, EnergyParametersConstantsBE.Teta_itwe_ParameterName);
            
            switch (_calculationStandard ) 
            {
                case "STR":

                    // A time-weighted mean over the 168 hours of a week. Heated hours count at the
                    // set point and the remaining hours count at the set point minus the setback.
                    // For example, 5 usage days with 12 heated hours, a setback of 4 and set
                    // points of 20, plus 2 weekend days with no heated hours and a setback of 4,
                    // give (1200 + 960 + 0 + 768) / 168 ≈ 17.43. The same value goes to both
                    // outputs.
                    double value = (_UsageDaysPerWeek * _DailyHeatingHours * θit_F + _UsageDaysPerWeek * (24-_DailyHeatingHours) * (θit_F-_Delta_Teta_ihwd_Celcius) + (7 - _UsageDaysPerWeek) *_DailyHeatingHoursWeekend * θit_WE_F + (7-_UsageDaysPerWeek) * (24 - _DailyHeatingHoursWeekend)*(θit_WE_F - _Delta_Teta_ihwe_Celcius)) / 168.0;
                    θit_WD = value;
                    θit_WE = value;
                    
                    break;
                
                case "DIN":
                    // Number of unheated hours on a usage day.
                    double t_Nk_hwd = 24 - _DailyHeatingHours;
                    double Delta_θit_WD2 = 0;
                    double Delta_θit_WE2 = 0;

                    double τ = space.tau;
                    // Zeitkonstante in Stunden
                
                    if (_Set_back_mode == true)
                    {
                        Delta_θit_WD2 = 0.13 * t_Nk_hwd / 24 * System.Math.Exp(-τ / 250);
                        Delta_θit_WE2 = 0.2 * (1 - (1- 0.6)* τ / 250);
                    }
                    else
                    {
                        Delta_θit_WD2 = 0.26 * t_Nk_hwd / 24 * System.Math.Exp(-τ / 250);
                        Delta_θit_WE2 = 0.3 * (1-0.2 * τ /250);
                    }
                    
                    // The weekday temperature is the larger of two candidates: the set point
                    // reduced toward the mean external temperature, or the set point reduced by
                    // the setback spread over the unheated share of the day. For example, with θ =
                    // 20, θe = 0, 10 unheated hours, τ = 50 in setback mode and a setback of 4,
                    // the two candidates are 20 − 0.0444 × 20 ≈ 19.11 and 20 − 4 × 10/24 ≈ 18.33,
                    // so the result is 19.11.
                    double t1WD1 = θit_F - Delta_θit_WD2 * (θit_F-_tetaEMCelcius);
                    double t2WD1 = θit_F - _Delta_Teta_ihwd_Celcius * t_Nk_hwd / 24.0;
                    
                    if (t1WD1 > t2WD1)
                        θit_WD = t1WD1;
                    else 
                        θit_WD = t2WD1;
                    
                    // The weekend follows the same rule, except that the full weekend setback is
                    // subtracted. With τ = 50 in setback mode, the reduction factor is 0.2 × (1 −
                    // 0.4 × 0.2) = 0.184, which gives 16.32 against 20 − 4 = 16.
                    double t1WE1 = θit_WE_F - Delta_θit_WE2 * (θit_WE_F - _tetaEMCelcius);
                    double t2WE1 = θit_WE_F - _Delta_Teta_ihwe_Celcius;
                    
                    if (t1WE1 > t2WE1)
                        θit_WE = t1WE1;
                    else 
                        θit_WE = t2WE1;
                    
                    break;
                
                case "ISO" : 
                    // Passes the same space and output references on to
                    // GetSpaceElementTeta_it_Parameters_ISO, which supplies both values for this
                    // standard.
                    GetSpaceElementTeta_it_Parameters_ISO(ref space, ref θit_WD,  ref θit_WE);
                    break;
                
                default:
                    
                    break;
            }
        }

        /// <summary>
        /// Converts a Celsius value to Revit internal units before it is written. Any exception
        /// during the write is swallowed and reported only as a false return.
        /// </summary>
        public static bool SetTetaCelcius(Element element, string parameterName, double value)
        {
            try
            {
                double tetaInternal = value.DUT_CELSIUS_ToApi();

                return ParameterUtilsAc.SetParameterValue(element, parameterName, tetaInternal);
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        #endregion
    }
}
