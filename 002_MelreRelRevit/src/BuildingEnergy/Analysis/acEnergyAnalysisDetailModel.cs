/*
 * Builds Revit's energy analysis detail model for the active document, checks the parameters the
 * calculation needs, runs the heat calculation through EnergyCalculator and shows the results as
 * tree nodes tagged with DataTables. The public entry points CalculateEnergy12, CalculateEnergy1m
 * and CalculateEnergySeason all go through CalculateEnergy. CalculateEnergy calls InitModel once,
 * while Model is null, and then CalculateEnergy1month. InitModel and CalculateEnergy12 both run
 * CheckParameters first, because it sets _tetaCalculationMethod. The instance shares state across
 * calls: Model, _energyData, the reused _energyCalculator, _minusCount and _firstRound. While
 * _firstRound is true, the corner, Dkc and per-space calculation steps run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB.Analysis;
using MelreRel.ElementUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac.Mui;
using MelreRel.Revit.UnitUtilities;
using MelreRel.Utilities;
using MelreRel.Utilities.Extensions;
using MelreRel.Geometry;
using MelreRel.Global;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;
using MelreRel.Revit.Extentions.Common.Controls.DataReader;
using MelreRel.Revit.Extentions.Common;
using MelreRel.ProgressBar;
using MelreRel.Revit.Extentions.Common.Forms;
using MelreRel.Revit.BuildingEnergy.Analysis.Controllers;
using MelreRel.Revit.BuildingEnergy.Analysis.Forms;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions;
using static MelreRel.Revit.BuildingEnergy.Analysis.EnergyCalculator;


namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    #region acEnergyAnalysisDetailModel

    /// <summary>
    /// acEnergyAnalysisDetailModel
    /// </summary>
    public partial class acEnergyAnalysisDetailModel
    {
        #region Class SurfaceData

        /// <summary>
        /// Pairs an analysis surface with either a direction vector or a boundary line. SetDkc uses
        /// the vector form to group walls by direction. SetCorners and GetVectorFromPoint use the
        /// line form to match shared edges.
        /// </summary>
        private class SurfaceData
        {
            public XYZ Vector;
            public Autodesk.Revit.DB.Line Line;
            public agaEnergyAnalysisSurface Surface;
            public bool IsVertical;

            public SurfaceData()
            {
            }

            public SurfaceData(XYZ Vector, agaEnergyAnalysisSurface Surface)
            {
                this.Vector = Vector;
                this.Surface = Surface;
            }

            public SurfaceData(Autodesk.Revit.DB.Line line, agaEnergyAnalysisSurface Surface)
            {
                Line = line;
                this.Surface = Surface;
                // Only TriState.True counts as vertical; both False and UseDefault leave
                // IsVertical false.
                if (LineUtils.IsLineVertical(line) == Microsoft.VisualBasic.TriState.True)
                {
                    IsVertical = true;
                }
                else
                {
                    IsVertical = false;
                }
            }
        }

        #endregion

        #region Class EnergyAnalysisNameData

        /// <summary>
        /// Result of ParseName1 and ParseName2. Parsing stops at the first missing part, so fields
        /// filled before that point keep their values and later ones stay null.
        /// </summary>
        public class EnergyAnalysisNameData
        {
            public string Orientation;
            public string ToRoom;
            public string Exposure;
            public string Type;

            public EnergyAnalysisNameData()
            {
            }
        }

        #endregion

        #region Class EnergyAnalysisUnheatedSpacesData

        /// <summary>
        /// Element type of the unheated-space list that CalculateEnergy1month passes by ref to the
        /// EnergyCalculator unheated-temperature methods.
        /// </summary>
        public class EnergyAnalysisUnheatedSpacesData
        {
            public agaEnergyAnalysisSpace space;
            public string roomUid;

            public EnergyAnalysisUnheatedSpacesData()
            {
            }
        }

        #endregion

        #region public fields

        /// <summary>
        /// Copied onto the calculator in CalculateEnergy1month before each run; when true, the
        /// first round also calls SetFiGain for every space.
        /// </summary>
        public bool UseFiGain4Unheated;
        /// <summary>
        /// When true, CalculateEnergy exports the current run to Excel straight after the
        /// calculation, stored as month 1.
        /// </summary>
        public bool ShowExcel1Month;
        public bool CommitTransaction;
        /// <summary>
        /// Assigned to the calculator's CoolingP after its Init call on every run.
        /// </summary>
        public bool CoolingP;
        /// <summary>
        /// Copied to the calculator on each run. CalculateEnergySeason sets it to true and never
        /// resets it, so later runs on the same instance keep it.
        /// </summary>
        public bool SeasonCalculation;
        /// <summary>
        /// When set to Energy, CheckParameterValuesSpecial also checks ki, ke, Rse and Rsi on wall,
        /// floor, roof and foundation types, and CalculateEnergy1month runs the WD/WE unheated
        /// recalculation and RecalculateQ.
        /// </summary>
        public CalculationAlgorithmEnum CalculationAlgorithm;
        #endregion

        #region private fields

        /// <summary>
        /// Stays null until InitModel or the UIApplication-only constructor creates it.
        /// CalculateEnergy and CheckParametersValuesAll test it for null to decide whether to
        /// initialize, and Dispose deletes it from the document.
        /// </summary>
        private EnergyAnalysisDetailModel Model;
        private Document _document;
        private UIApplication _uiApp;
        private EnergyCalculator _energyCalculator;
        /// <summary>
        /// Kept index-aligned with _spatialElementsRvt: the element at index i belongs to the
        /// analysis space at index i.
        /// </summary>
        private List<EnergyAnalysisSpace> _energyAnalysisSpacesFromRevitModel;
        /// <summary>
        /// Holds null where the CADObjectUniqueId lookup fails or the element is not a
        /// SpatialElement, so readers filter out nulls.
        /// </summary>
        private List<SpatialElement> _spatialElementsRvt;
        private agaEnergyData _energyData;
        private string _progressTitle;
        private string _libraryLocation;
        private string _commandName;

        /// <summary>
        /// Starts true. CalculateEnergy12 clears it after saving month 1. Until then, each
        /// CalculateEnergy1month call repeats the Dkc, corner and per-space calculation steps.
        /// </summary>
        private bool _firstRound = true;

        /// <summary>
        /// Set only by CheckParameters. Undefined makes InitModel and CalculateEnergy12 return
        /// Failed.
        /// </summary>
        private TetaCalculationMethodEnum _tetaCalculationMethod;
        /// <summary>
        /// CalculateEnergy12 turns this off so the twelve monthly runs return without opening the
        /// results form.
        /// </summary>
        private bool _showCalculationData = true;
        /// <summary>
        /// Stays -1 until InitModel meets the first room number that contains '-'. It then holds
        /// that number's dash count, e.g. "2-05-1" gives 2, and it is passed to AddSpace for every
        /// space.
        /// </summary>
        private int _minusCount = -1;
        /// <summary>
        /// Created lazily by CreateDataTable. AddRow reads tooltips from it, so AddRow must only
        /// run after CreateDataTable.
        /// </summary>
        private ParameterDataManager _parameterDataManager;
        public int TimeOutElementCount = 20;
        /// <summary>
        /// Milliseconds passed to Thread.Sleep at each pause in CalculateEnergy1month; the default
        /// 3000 is three seconds per pause.
        /// </summary>
        public int TimeOutTimeInterval = 3000;
        #endregion

        #region constructors

        /// <summary>
        /// acEnergyAnalysisDetailModel
        /// </summary>
        public acEnergyAnalysisDetailModel() { }

        /// <summary>
        /// acEnergyAnalysisDetailModel
        /// </summary>
        /// <param name="uiApp"></param>
        public acEnergyAnalysisDetailModel(UIApplication uiApp)
        {
            // Builds the detail model at once with default options, unlike InitModel, which
            // simplifies curtain systems and excludes shading surfaces. It then maps each analysis
            // space to its Revit element.
            _uiApp = uiApp;
            _document = _uiApp.ActiveUIDocument.Document;

            EnergyAnalysisDetailModelOptions eadmOptions = new EnergyAnalysisDetailModelOptions();
            this.Model = EnergyAnalysisDetailModel.Create(_document, eadmOptions);
            _energyAnalysisSpacesFromRevitModel = this.Model.GetAnalyticalSpaces().ToList();
            // The `as` cast yields null for elements that are not spatial elements, so the list
            // stays aligned with the analysis spaces.
            _spatialElementsRvt = _energyAnalysisSpacesFromRevitModel.Select(item => new { item, room = ElementUtils.CollectorUtils.GetElement(_document, item.CADObjectUniqueId) as SpatialElement }).Select(c => c.room).ToList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="progressTitle"></param>
        /// <param name="libraryLocation"></param>
        /// <param name="commandName"></param>
        public acEnergyAnalysisDetailModel(UIApplication uiApp, string progressTitle, string libraryLocation, string commandName)
        {
            // Leaves Model null, so the first CalculateEnergy call goes through InitModel.
            // _energyData starts empty and is filled there.
            _uiApp = uiApp;
            _document = _uiApp.ActiveUIDocument.Document;
            _progressTitle = progressTitle;
            _libraryLocation = libraryLocation;
            _energyData = new agaEnergyData();
            _commandName = commandName;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Calculate Energy Performance
        /// </summary>
        /// <returns></returns>
        public Result CalculateEnergy12()
        {
            // Runs the calculation for months 1 to 12. For each month it writes that month's
            // outdoor temperature from the normative table and the month number into project
            // information, regenerates, runs CalculateEnergy and saves the results. All months are
            // exported to Excel at the end. Any failing step or exception returns Failed.
            try
            {
                // Keeps the results form from opening after every month.
                _showCalculationData = false;

                if (!CheckParameters()) return Result.Failed;

                // CheckParameters sets the method; Undefined means no usable temperature parameter
                // was found.
                if (_tetaCalculationMethod == TetaCalculationMethodEnum.Undefined) return Result.Failed;

                NormativeData PV_A_data = NormativeData.Init_PV_A(_uiApp, _libraryLocation, EnergyParametersConstantsBE.Teta_et_ParameterName);
                if (PV_A_data == null)
                {
                    UtilitiesBE.ShowMessage("message007", new string[] { EnergyParametersConstantsBE.Teta_et_ParameterName });
                    return Result.Failed;
                }

                // A fresh calculator per run discards earlier results. CalculateEnergy1month then
                // reuses this instance because the field is no longer null.
                _energyCalculator = new EnergyCalculator(_uiApp, _energyData, _tetaCalculationMethod);
                _energyCalculator.InitCalculationResults();

                ProjectInfo projectInfo = _document.ProjectInformation;


                System.GC.Collect();
                // WriteParameterQ is static, so it is reset before the loop, after each month and
                // at the end, and monthly runs do not write Q parameters.
                EnergyCalculator.WriteParameterQ = false;

                for (int month = 1; month <= 12; month++)
                {
                    Progress.SetComment(Localization.GetString("globalCaptionMonth") + " " + month);

                    // Month value from the normative table loaded above, for month 1 to 12.
                    double teta = PV_A_data.GetMonthValue(month);

                    EnergyCalculator.SetTetaCelcius(projectInfo, EnergyParametersConstantsBE.Teta_et_ParameterName, teta);
                    MelreRel.ElementUtils.ParameterUtilsAc.SetParameterValue(projectInfo, EnergyParametersConstantsBE.Month_ParameterName, month);

                    // Regenerates so the temperature and month just written to project information
                    // are in the model before CalculateEnergy reads it.
                    DocumentRefreshUtils.RegenerateDocument(_document);

                    if (CalculateEnergy() != Result.Succeeded) return Result.Failed;

                    DocumentRefreshUtils.RegenerateDocument(_document);

                    // Receives _firstRound as true only for month 1. Clearing it afterwards sends
                    // months 2 to 12 through the non-first-round path of CalculateEnergy1month.
                    _energyCalculator.SaveCalculationResults(month, _firstRound);
                    _firstRound = false;

                    EnergyCalculator.WriteParameterQ = false;
                    System.GC.Collect();
                }

                Progress.SetStatus(Localization.GetString("message022"));
                _energyCalculator.Export2Excel();

                EnergyCalculator.WriteParameterQ = false;
                System.GC.Collect();

                // The progress window is hidden here only on success; failing paths leave it to
                // CalculateEnergy or the catch.
                Progress.Hide();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                UtilitiesBE.ShowText(ex.Message);
            }
            return Result.Failed;
        }


        /// <summary>
        /// Set Normatives Data
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public bool SetNormativesData(string parameterName)
        {
            // Finds the normative file for the given calculation parameter and opens
            // GeneralParameterCreatorForm preloaded with it. It returns true only when the user
            // confirms with OK, after showing progress again and regenerating. A missing file, a
            // cancelled dialog or any exception returns false.
            try
            {
                string fileName = new NormativeData(_uiApp, _libraryLocation, null).GetFileNameByCalculationParameterName(NormativeData.CP_FileNamePrefix, parameterName);

                if (fileName == null)
                {
                    UtilitiesBE.ShowMessage("message007", new string[] { parameterName });
                    return false;
                }

                GeneralParameterCreatorForm gpcf = new GeneralParameterCreatorForm(_uiApp, Localization.GetString("commandPowerCalculation"), true);
                gpcf.dataReader.UseProjectInfoFilter = true;
                gpcf.dataReader.LibraryDirectory = _libraryLocation;
                gpcf.dataReader.InitialFilePath = fileName;

                Progress.Hide();

                if (gpcf.ShowDialog() != DialogResult.OK) return false;

                ProgressUtilities.Show(Localization.GetString("messageProceedingData"));

                DocumentRefreshUtils.RegenerateDocument(_document);

                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Runs one month. The PV_A table is loaded only to confirm it exists. The project's Month
        /// parameter must be at least 1; its default of -10 when the value is missing makes that
        /// case fail. WriteParameterQ is switched on for this run and restored to false whatever
        /// the result.
        /// </summary>
        public Result CalculateEnergy1m()
        {
            DocumentRefreshUtils.RegenerateDocument(_document);

            NormativeData PV_A_data = NormativeData.Init_PV_A(_uiApp, _libraryLocation, EnergyParametersConstantsBE.Teta_et_ParameterName);
            if (PV_A_data == null)
            {
                UtilitiesBE.ShowMessage("message007", new string[] { EnergyParametersConstantsBE.Teta_et_ParameterName });
                return Result.Failed;
            }

            int month = MelreRel.ElementUtils.ParameterUtilsAc.GetParameterValueAsInteger(_document.ProjectInformation, EnergyParametersConstantsBE.Month_ParameterName, -10);
            if (month < 1)
            {
                UtilitiesBE.ShowMessage("message006");
                return Result.Failed;
            }

            EnergyCalculator.WriteParameterQ = true;
            Result r = CalculateEnergy();

            EnergyCalculator.WriteParameterQ = false;
            return r;
        }

        /// <summary>
        /// CalculateEnergySeason
        /// </summary>
        /// <returns></returns>
        public Result CalculateEnergySeason()
        {
            // Runs the calculation in season mode with Q parameters written. The regenerate before
            // the call makes earlier parameter edits visible.
            DocumentRefreshUtils.RegenerateDocument(_document);
            double heatingSeasonDays = MelreRel.ElementUtils.ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(_document.ProjectInformation, EnergyParametersConstantsBE.HeatingSeasonDays_ParameterName);

            DocumentRefreshUtils.RegenerateDocument(_document);

            EnergyCalculator.WriteParameterQ = true;
            // SeasonCalculation stays true on this instance, so later runs also use season mode.
            SeasonCalculation = true;
            Result r = CalculateEnergy();

            EnergyCalculator.WriteParameterQ = false;
            return r;
        }

        /// <summary>
        /// Calculate Energy Performance
        /// </summary>
        /// <returns></returns>
        public Result CalculateEnergy()
        {
            // Initializes the model on the first call, runs one calculation pass, optionally
            // exports to Excel and, unless _showCalculationData is false, shows
            // FormAnalyticalSpaces in a loop. It returns Succeeded when the form closes with OK,
            // and also when no form is shown.
            if (Model == null)
            {
                var r = InitModel();

                if (r != Result.Succeeded) return r;
            }

            // On failure the progress window is hidden here, because CalculateEnergy1month leaves
            // it showing.
            if (!CalculateEnergy1month())
            {
                Progress.Hide();
                return Result.Failed;
            }

            if (ShowExcel1Month)
            {
                // Results are stored under month 1 whatever month was calculated, then exported.
                int month = 1;
                _energyCalculator.InitCalculationResults();
                _energyCalculator.SaveCalculationResults(month, _firstRound);
                _energyCalculator.Export2Excel();
            }

            // CalculateEnergy12 stops here, so the form is shown only for single runs.
            if (!_showCalculationData) return Result.Succeeded;

            FormAnalyticalSpaces formAnasliticalSpaces = null;

            while (true)
            {

                List<Document> docsToShow = new List<Document>();
                docsToShow.Add(_document);

                DataTable dtAnasliticalSpaces = null;
                // The controller and its DataTable are rebuilt from _energyData on each outer
                // pass, so a Refresh shows current data.
                AnalyticalSpacesController ctrAnasliticalSpaces = AnalyticalSpacesController.Init(_energyData, out dtAnasliticalSpaces);
                Progress.Hide();
                formAnasliticalSpaces = new FormAnalyticalSpaces(_uiApp, _commandName, ctrAnasliticalSpaces, this);
                System.GC.Collect();
                formAnasliticalSpaces.ShowDialog(docsToShow, dtAnasliticalSpaces);

                bool refresh = false;
                // Handles exit codes while the same form stays open. TermodynamicBuildingModel
                // lets the user pick one element in Revit and then reshows the form. ExitCode is
                // reset to Nothing first so the loop does not repeat without a new user action.
                while (true)
                {
                    if (formAnasliticalSpaces.ExitCode == FormExitCodes.Refresh)
                    {
                        refresh = true;
                        break;
                    }
                    if (formAnasliticalSpaces.ExitCode == FormExitCodes.TermodynamicBuildingModel)
                    {
                        formAnasliticalSpaces.ExitCode = FormExitCodes.Nothing;
                        SelectionUtils.PickOne(_uiApp.ActiveUIDocument);
                        formAnasliticalSpaces.ShowDialog(false);
                        continue;
                    }
                    break;
                }

                // Any exit other than Refresh leaves the loop with the form still undisposed, so
                // its DialogResult can be read below.
                if (!refresh) break;

                // Before rebuilding, the old form and table are disposed and references dropped so
                // the next pass starts clean.
                if (formAnasliticalSpaces != null)
                {
                    formAnasliticalSpaces.Dispose();
                    formAnasliticalSpaces = null;
                }

                if (ctrAnasliticalSpaces != null)
                {
                    ctrAnasliticalSpaces = null;
                }

                if (dtAnasliticalSpaces != null)
                {
                    dtAnasliticalSpaces.Dispose();
                    dtAnasliticalSpaces = null;
                }

                System.GC.Collect();
            }

            // DialogResult is read before Dispose because the form is released right after.
            DialogResult dialogResult = formAnasliticalSpaces.DialogResult;
            formAnasliticalSpaces.Dispose();
            if (dialogResult == DialogResult.OK)
                return Result.Succeeded;
            return Result.Failed;
        }

        /// <summary>
        /// Deletes the detail model element from its document. Revit accepts the deletion only
        /// inside an open transaction. Any exception is swallowed, including the one raised when
        /// Model is null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.Model.Document.Delete(this.Model.Id);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a tree under node from a raw Revit EnergyAnalysisSpace. It adds one child per
        /// distinct surface type, tagged with a table holding a row for each surface of that type.
        /// Under each type node it adds one node per surface, sorted by name, tagged with the
        /// surface and a one-row table. SetSurfaces then adds the surface's openings. Does nothing
        /// when eaSpace is null.
        /// </summary>
        public void SetSpaces(SpatialElement room, ref EnergyAnalysisSpace eaSpace, ref TreeNode node)
        {
            if (eaSpace != null)
            {

                List<EnergyAnalysisSurface> list = eaSpace.GetAnalyticalSurfaces().ToList();

                // Distinct keeps first-seen order, so the type names stay alphabetical.
                var listTypes = list.Select(item => new { item, surfaceType = item.SurfaceType.ToString() }).OrderBy(c => c.surfaceType).Select(c => c.surfaceType).Distinct();

                //master table
                foreach (var itemSurfaceType in listTypes)
                {
                    TreeNode nodeSurfaceType = node.Nodes.Add(itemSurfaceType);


                    //table for type
                    DataTable dtSurfaceType = GetDataTable();
                    // Copied into a local object because TreeViewNodeCommands takes its tag by
                    // ref.
                    object typeTag = dtSurfaceType;
                    nodeSurfaceType.Tag = new TreeViewNodeCommands(TreeViewNodeCommandType.DescriptionData, ref typeTag);

                    // Surfaces of the current type, ordered by name; each one fills a row in the
                    // shared type table and in its own unit table.
                    var listItems = list.Select(item => new { item, surfaceType = item.SurfaceType.ToString() }).Where(c => c.surfaceType == itemSurfaceType).Select(item => new { item.item, name = item.item.Name }).OrderBy(c => c.name);
                    //temporary table for unit type
                    foreach (var itemGeometry in listItems)
                    {
                        EnergyAnalysisSurface surface = itemGeometry.item;
                        object tagItem = surface;

                        DataTable dtSurfaceUnit = GetDataTable();

                        DataRow drTypeData = dtSurfaceType.NewRow();
                        DataRow drItemData = dtSurfaceUnit.NewRow();

                        string description = surface.OriginatingElementDescription;
                        drTypeData["Description"] = description;
                        drItemData["Description"] = description;

                        // Converts from Revit internal units to the document's display length
                        // units, rounded to 3 decimals.
                        double height = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(surface.Height, _document, 3);
                        drTypeData["Height"] = height;
                        drItemData["Height"] = height;

                        double width = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(surface.Width, _document, 3);
                        drTypeData["Width"] = width;
                        drItemData["Width"] = width;

                        // Only the first polyloop is measured; a surface without one gets gross
                        // area 0.
                        Polyloop polyloop = surface.GetPolyloops().FirstOrDefault();
                        double areaBrutto = polyloop == null ? 0.0 : UnitsFromApiConversionExtensionMethods.Document_Area_DUT_FromApi(polyloop.ComputeArea(), _document, 3);

                        drTypeData["AreaBrutto"] = areaBrutto;
                        drItemData["AreaBrutto"] = areaBrutto;

                        dtSurfaceType.Rows.Add(drTypeData);
                        dtSurfaceUnit.Rows.Add(drItemData);

                        TreeNode itemNode = nodeSurfaceType.Nodes.Add(itemGeometry.name);

                        TreeViewNodeCommands itemCommands = new TreeViewNodeCommands(TreeViewNodeCommandType.GeometryData, ref tagItem);
                        object unitTag = dtSurfaceUnit;
                        itemCommands.AddCommand(TreeViewNodeCommandType.DescriptionData, ref unitTag);
                        itemNode.Tag = itemCommands;

                        // SetSurfaces resets this and returns the summed gross area of the
                        // surface's openings.
                        double areaNetto = 0.0;

                        SetSurfaces(room, ref surface, ref itemNode, ref areaNetto);
                        // Net area is gross minus openings, clamped at 0. Example: gross 12.5 with
                        // openings of 2.0 and 1.5 gives 9.0.
                        areaNetto = Math.Round(areaBrutto - areaNetto, 3);
                        if (areaNetto < 0.0) areaNetto = 0.0;

                        // Both rows were already added to their tables, so these assignments
                        // update them in place.
                        drTypeData["AreaNetto"] = areaNetto;
                        drItemData["AreaNetto"] = areaNetto;
                    }
                }

            }
        }

        /// <summary>
        /// Builds the same type-then-item tree as SetSpaces, but from calculated
        /// agaEnergyAnalysisSurface objects. Rows come from SetRow on GetDataTableEnergy tables.
        /// Openings are added by the agaEnergyAnalysisSurface overload of SetSurfaces. AreaNetto is
        /// taken from the surface object instead of being derived here.
        /// </summary>
        public void SetSpacesSurfaces(ref agaEnergyAnalysisSpace eaSpace, ref TreeNode node)
        {
            if (eaSpace != null)
            {

                List<agaEnergyAnalysisSurface> list = eaSpace.Surfaces;

                var listTypes = list.Select(item => new { item, surfaceType = item.EnergyElement.SurfaceType.ToString() }).OrderBy(c => c.surfaceType).Select(c => c.surfaceType).Distinct();

                //master table
                foreach (var itemSurfaceType in listTypes)
                {
                    TreeNode nodeSurfaceType = node.Nodes.Add(itemSurfaceType);


                    //table for type
                    DataTable dtSurfaceType = GetDataTableEnergy();
                    object typeTag = dtSurfaceType;
                    nodeSurfaceType.Tag = new TreeViewNodeCommands(TreeViewNodeCommandType.DescriptionData, ref typeTag);

                    var listItems = list.Select(item => new { item, surfaceType = item.EnergyElement.SurfaceType.ToString() }).Where(c => c.surfaceType == itemSurfaceType).Select(item => new { item.item, name = item.item.EnergyElement.Name }).OrderBy(c => c.name);
                    //temporary table for unit type
                    foreach (var itemGeometry in listItems)
                    {
                        agaEnergyAnalysisSurface surfaceEA = itemGeometry.item;
                        object tagItem = surfaceEA;

                        DataTable dtSurface = GetDataTableEnergy();

                        agaDataBase rowData = surfaceEA;
                        SetRow(ref dtSurfaceType, ref dtSurface, ref rowData);

                        TreeNode itemNode = nodeSurfaceType.Nodes.Add(surfaceEA.EnergyElement.Name);

                        TreeViewNodeCommands itemCommands = new TreeViewNodeCommands(TreeViewNodeCommandType.GeometryData, ref tagItem);
                        object surfaceTag = dtSurface;
                        itemCommands.AddCommand(TreeViewNodeCommandType.DescriptionData, ref surfaceTag);
                        itemNode.Tag = itemCommands;

                        SetSurfaces(ref surfaceEA, ref itemNode);
                    }
                }
            }
        }

        /// <summary>
        /// Splits a surface name on '-'. Part 0 is the orientation. If part 2 is "E", "I" or "U",
        /// it is the exposure and part 3 is the type. Otherwise parts 1 and 2 are room numbers:
        /// ToRoom takes part 1 if it differs from room.Number, else part 2 if that differs, else
        /// "", and parts 3 and 4 are exposure and type. Example: for room 101, "N-101-102-E-W"
        /// gives N, 102, E, W. A too-short name raises an index error that is caught, keeping the
        /// fields already set.
        /// </summary>
        public static EnergyAnalysisNameData ParseName1(SpatialElement room, string name)
        {
            EnergyAnalysisNameData data = new EnergyAnalysisNameData();
            try
            {
                // Because the whole name is split, a room number that itself contains '-' occupies
                // more than one part.
                string roomName = room.Number;

                string toRoom = "";

                int index = 0;
                string exposure = "";

                string[] parts = name.Split('-');
                data.Orientation = parts[index];

                index++;
                string part = parts[index];
                string toRoom2 = "";

                index++;
                string exposureOrRoom = parts[index];

                if (exposureOrRoom == "E" || exposureOrRoom == "I" || exposureOrRoom == "U")
                {
                    exposure = exposureOrRoom;
                }
                else
                {
                    toRoom2 = exposureOrRoom;

                    if (part != roomName)
                    {
                        toRoom = part;
                    }
                    else if (toRoom2 != roomName)
                    {
                        toRoom = toRoom2;
                    }

                    index++;
                    exposure = parts[index];
                }

                data.ToRoom = toRoom;
                data.Exposure = exposure;

                index++;
                data.Type = parts[index];
            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// Parses exactly as ParseName1 does and returns the same fields.
        /// </summary>
        public static EnergyAnalysisNameData ParseName2(SpatialElement room, string name)
        {
            EnergyAnalysisNameData data = new EnergyAnalysisNameData();
            try
            {
                string roomName = room.Number;

                string toRoom = "";

                int index = 0;
                string exposure = "";

                string[] parts = name.Split('-');
                data.Orientation = parts[index];

                index++;
                string part = parts[index];
                string toRoom2 = "";

                index++;
                string exposureOrRoom = parts[index];

                if (exposureOrRoom == "E" || exposureOrRoom == "I" || exposureOrRoom == "U")
                {
                    exposure = exposureOrRoom;
                }
                else
                {
                    toRoom2 = exposureOrRoom;

                    if (part != roomName)
                    {
                        toRoom = part;
                    }
                    else if (toRoom2 != roomName)
                    {
                        toRoom = toRoom2;
                    }

                    index++;
                    exposure = parts[index];
                }

                data.ToRoom = toRoom;
                data.Exposure = exposure;

                index++;
                data.Type = parts[index];
            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// Builds a type-then-item tree for the space's additional objects, such as the corners
        /// SetCorners creates. It groups them by AdditionalObjectType and fills rows through
        /// SetRow. No openings subtree is added. Returns at once when the list is null.
        /// </summary>
        public void SetSpacesAdditional(ref agaEnergyAnalysisSpace eaSpace, ref TreeNode node)
        {
            if (eaSpace != null)
            {
                if (eaSpace.AdditionalObjects == null) return;

                var listTypes = eaSpace.AdditionalObjects.Select(item => new { item, additionalObjectType = item.AdditionalObjectType.ToString() }).OrderBy(c => c.additionalObjectType).Select(c => c.additionalObjectType).Distinct();

                //master table
                foreach (var itemSurfaceType in listTypes)
                {
                    TreeNode nodeSurfaceType = node.Nodes.Add(itemSurfaceType);


                    //table for type
                    DataTable dtSurfaceType = GetDataTableEnergy();
                    object typeTag = dtSurfaceType;
                    nodeSurfaceType.Tag = new TreeViewNodeCommands(TreeViewNodeCommandType.DescriptionData, ref typeTag);

                    var listItems = eaSpace.AdditionalObjects.Select(item => new { item, surfaceType = item.AdditionalObjectType.ToString() }).Where(c => c.surfaceType == itemSurfaceType).Select(item => new { item.item, name = item.item.Name }).OrderBy(c => c.name);
                    //temporary table for unit type
                    foreach (var itemGeometry in listItems)
                    {
                        agaEnergyAnalysisAdditionalObject surfaceEA = itemGeometry.item;
                        object tagItem = surfaceEA;

                        DataTable dtSurface = GetDataTableEnergy();

                        agaDataBase rowData = surfaceEA;
                        SetRow(ref dtSurfaceType, ref dtSurface, ref rowData);

                        TreeNode itemNode = nodeSurfaceType.Nodes.Add(surfaceEA.Name);

                        TreeViewNodeCommands itemCommands = new TreeViewNodeCommands(TreeViewNodeCommandType.GeometryData, ref tagItem);
                        object surfaceTag = dtSurface;
                        itemCommands.AddCommand(TreeViewNodeCommandType.DescriptionData, ref surfaceTag);
                        itemNode.Tag = itemCommands;
                    }
                }
            }
        }

        /// <summary>
        /// Loads parameter definitions from the normative library, checks that every defined
        /// parameter exists (the missing ones are listed), then checks the values. The value check
        /// may run InitModel. Returns true only when every step passes; an exception returns false.
        /// </summary>
        public bool CheckAndRecreateParameters()
        {
            try
            {
                ParameterDefinitions parameterDefinitions = InitParameterDefinitions();
                if (parameterDefinitions == null) return false;
                if (!CheckParametersAll(parameterDefinitions, true)) return false;
                if (!CheckParametersValuesAll(parameterDefinitions, false)) return false;

                System.GC.Collect();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Resolves a LinkElementId to an element. A valid host id is looked up in this document.
        /// Otherwise, when both the link instance id and the linked element id are valid, the
        /// element is looked up in the linked document of that instance. Returns null when neither
        /// case applies or a lookup throws.
        /// </summary>
        internal static Element GetOriginatingElement(Document document, LinkElementId linkElementId)
        {
            try
            {
                if (linkElementId.HostElementId != ElementId.InvalidElementId)
                {
                    return ElementUtils.CollectorUtils.GetElement(document, linkElementId.HostElementId);
                }
                else if (linkElementId.LinkInstanceId != ElementId.InvalidElementId && linkElementId.LinkedElementId != ElementId.InvalidElementId)
                {
                    return ElementUtils.CollectorUtils.GetElement(ElementExtentions.DocumentInfo.GetLinkedDocument(ElementUtils.CollectorUtils.GetElement(document, linkElementId.LinkInstanceId) as Instance), linkElementId.LinkedElementId);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        internal static Element GetOriginatingElement(Document document, EnergyAnalysisOpening opening)
        {
            return ElementUtils.CollectorUtils.GetOriginatingElement(document, opening);
        }

        /// <summary>
        /// Creates the detail model, validates room numbering, and adds each space with area above
        /// 0.001 internal units and a true EnergyAnalysis parameter to _energyData. It then links
        /// surfaces to their neighbouring rooms through SetSpatialElements. A user cancel or any
        /// failed check returns Failed.
        /// </summary>
        private Result InitModel()
        {
            if (!CheckParameters()) return Result.Failed;

            if (_tetaCalculationMethod == TetaCalculationMethodEnum.Undefined) return Result.Failed;

            Progress.Hide();

            EnergyAnalysisDetailModelOptions eadmOptions = new EnergyAnalysisDetailModelOptions();
            // Curtain systems are simplified and shading surfaces left out; the UIApplication-only
            // constructor uses the defaults instead.
            eadmOptions.SimplifyCurtainSystems = true;
            eadmOptions.IncludeShadingSurfaces = false;
            Progress.Show(_progressTitle, true, false);
            Progress.SetStatus(Localization.GetString("messageInitializingEnergyModel"));
            Progress.HideCancelButton();

            try
            {
                this.Model = EnergyAnalysisDetailModel.Create(_document, eadmOptions);
            }
            catch (Exception ex)
            {
                UtilitiesBE.ShowText(ex.Message);
                return Result.Failed;
            }
            _energyAnalysisSpacesFromRevitModel = this.Model.GetAnalyticalSpaces().ToList();
            Progress.SetStatus(Localization.GetString("messageGettingSpacialElements"));
            _spatialElementsRvt = _energyAnalysisSpacesFromRevitModel.Select(item => new { item, room = ElementUtils.CollectorUtils.GetElement(_document, item.CADObjectUniqueId) as SpatialElement }).Select(c => c.room).ToList();

            // Room numbers must share one dash pattern. The first number with '-' fixes
            // _minusCount, and later dashed numbers must have the same count. Once that is fixed,
            // a number without '-' fails. Before that, a single-letter number from A to Z fails.
            // Example: "1-01" sets 1, "2-05" passes, "2-05-1" fails. A "101" after "1-01" fails,
            // but before it passes.
            bool check = true;
            foreach (SpatialElement oSpatialElement in _spatialElementsRvt.Where(item => item != null))
            {
                int index = oSpatialElement.Number.IndexOf('-');

                if (index > -1)
                {
                    if (_minusCount <= -1)
                    {
                        // Dash count equals the number of split parts minus one, e.g. "1-01-3"
                        // splits into 3 parts and gives 2.
                        _minusCount = oSpatialElement.Number.Split('-').Length - 1;
                    }
                    else
                    {
                        if ((oSpatialElement.Number.Split('-').Length - 1) == _minusCount)
                        {
                            continue;
                        }
                        else
                        {
                            check = false;
                            break;
                        }
                    }
                }
                else
                {
                    if (_minusCount > 0)
                    {
                        if (index == -1)
                        {
                            check = false;
                            break;
                        }
                    }
                    else
                    {
                        if (oSpatialElement.Number.Length == 1)
                        {
                            char c = oSpatialElement.Number[0];
                            if (c >= 'A' && c <= 'Z')
                            {
                                check = false;
                                break;
                            }
                        }
                    }
                }
            }
            if (!check)
            {
                Progress.Hide();
                UtilitiesBE.ShowMessage("globalCaptionWrongNumbers");
                return Result.Failed;
            }

            Progress.SetStatus(Localization.GetString("messageGettingSpacialElementsData"));
            Progress.ShowCancelButton();
            foreach (EnergyAnalysisSpace eaSpace in _energyAnalysisSpacesFromRevitModel)
            {
                SpatialElement room = ElementUtils.CollectorUtils.GetElement(_document, eaSpace.CADObjectUniqueId) as SpatialElement;
                // Spaces whose element is missing or not spatial are skipped.
                if (room == null) continue;
                try
                {
                    Progress.SetComment(room.Number);
                }
                catch
                {
                }
                // Rooms with almost no area are ignored, as are rooms whose EnergyAnalysis
                // parameter is not true.
                if (room.Area > 0.001)
                {
                    if (ParameterUtilsAc.GetParameterValueAsBooleanNotNullable(room, EnergyParametersConstantsBE.EnergyAnalysis_ParameterName))
                    {
                        _energyData.AddSpace(room, eaSpace, _minusCount);
                    }
                }
                // Cancel is checked after each space, so work already added to _energyData stays.
                if (Progress.WasTerminatedByUser) return Result.Failed;
            }

            Progress.HideCancelButton();
            Progress.SetComment("");
            Progress.ProgressMargue();

            // Progress is hidden only on failure; on success it stays open for the calculation
            // that follows.
            bool r = SetSpatialElements();
            if (!r) Progress.Hide();

            return r ? Result.Succeeded : Result.Failed;
        }

        private bool CheckParameters()
        {
            // Requires an application with MEP support. It then looks for the Teta_it parameter,
            // bound as an instance binding to MEP Spaces with the HvacTemperature data type. When
            // found, it sets the HVACTemperature method and returns true. Otherwise it creates the
            // parameter once with a default of 0 °C and checks again. A second miss shows
            // message019 and returns false, so the loop runs at most twice.
            if (!GlobalErrorHandler.IsApplicationMepSupported(_uiApp.Application))
            {
                UtilitiesBE.ShowMessage("message005");
                return false;
            }

            bool needToRestart = false;
            ParameterDefinitions parameterDefinitions = new ParameterDefinitions(_uiApp, null, null, null);

            while (true)
            {
                // The binding map is re-read on each pass so the parameter created on the first
                // pass is seen.
                BindingMap bm = _document.ParameterBindings;

                CategorySet categories = null;
                Definition definition = GetParametersDefinition(bm, EnergyParametersConstantsBE.Teta_it_ParameterName, out categories);

                if (definition != null && definition.GetDataType() == SpecTypeId.HvacTemperature)
                {
                    if (categories != null && categories.Contains(_document.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces)))
                    {
                        _tetaCalculationMethod = TetaCalculationMethodEnum.HVACTemperature;
                        return true;
                    }
                }
                // Set after the one creation attempt, so a second failed check ends the loop.
                if (needToRestart) break;

                // Default value of 0 °C converted to API internal units.
                double value = UnitsToApiConversionExtensionMethods.DUT_CELSIUS_ToApi(0.0);

                parameterDefinitions.CreateParametersSpecial(BuiltInCategory.OST_MEPSpaces, EnergyParametersConstantsBE.Teta_it_ParameterName, SpecTypeId.HvacTemperature, GroupTypeId.EnergyAnalysis, value, true);

                needToRestart = true;
            }

            string category_Label = MelreRel.Revit.Extentions.Utilities.Utilities.GetLabelFor(_document, BuiltInCategory.OST_MEPSpaces);

            UtilitiesBE.ShowMessage("message019", new string[] { EnergyParametersConstantsBE.Teta_it_ParameterName, category_Label });

            return false;
        }

        private Definition GetParametersDefinition(BindingMap bm, string name, out CategorySet categories)
        {
            categories = null;

            // Returns the first definition with the given name. Categories are filled only for an
            // instance binding; a type binding leaves them null, which CheckParameters rejects.
            DefinitionBindingMapIterator dbmi = bm.ForwardIterator();
            while (dbmi.MoveNext())
            {
                if (dbmi.Key != null && dbmi.Key.Name == name)
                {
                    InstanceBinding instanceBinding = dbmi.Current as InstanceBinding;
                    if (instanceBinding != null)
                    {
                        categories = instanceBinding.Categories;
                    }
                    return dbmi.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// CalculateEnergy1month
        /// </summary>
        private bool CalculateEnergy1month()
        {
            // One calculation pass. On the first round it prepares each space (Dkc, corners,
            // optional fi gain). On every pass it recalculates unheated-space temperatures. It
            // then opens a SubTransaction in which the first round calculates each heated space,
            // refreshes room data and writes the WD/WE temperatures, and the Energy algorithm
            // recalculates Q. It returns false on any failed step or a cancel.
            Progress.ProgressMargue();

            Progress.SetStatus(Localization.GetString("messageProceedingData"));

            // Created here only when CalculateEnergy12 has not already made one, so the same
            // calculator and its results persist across passes.
            if (_energyCalculator == null)
            {
                _energyCalculator = new EnergyCalculator(_uiApp, _energyData, _tetaCalculationMethod);
            }

            _energyCalculator.UseFiGain4Unheated = UseFiGain4Unheated;
            _energyCalculator.SeasonCalculation = SeasonCalculation;
            // Init gets _firstRound so it can tell a first pass from a repeat.
            if (!_energyCalculator.Init(_libraryLocation, _firstRound)) return false;
            _energyCalculator.CoolingP = CoolingP;

            if (_firstRound)
            {
                if (!_energyCalculator.InitIsCalculator(_libraryLocation)) return false;

                Progress.SetStatus(Localization.GetString("message0018"));
                Progress.ProgressInit(_energyData.Spaces.Count);
                // One counter shared by all spaces, so corner names get numbers unique within this
                // pass.
                int CornerIndex = 0;
                foreach (agaEnergyAnalysisSpace space in _energyData.Spaces)
                {
                    // A copy is needed because a foreach iteration variable cannot be passed by
                    // ref.
                    agaEnergyAnalysisSpace space1 = space;
                    try
                    {
                        Progress.SetComment(space.SpatialElement.Number);
                    }
                    catch
                    {
                    }

                    // SetDkc runs before SetCorners for each space; both read the space's exterior
                    // wall surfaces.
                    SetDkc(space);
                    SetCorners(space, ref CornerIndex);

                    if (UseFiGain4Unheated)
                    {
                        _energyCalculator.SetFiGain(ref space1);
                    }

                    Progress.ProgressNext();
                }
                Progress.ProgressMargue();
                Progress.SetComment("");
                DocumentRefreshUtils.RegenerateDocument(_document);
                System.GC.Collect();
                // After the per-space loop: regenerate, collect garbage and pause for
                // TimeOutTimeInterval milliseconds before continuing.
                System.Threading.Thread.Sleep(TimeOutTimeInterval);
            }

            DocumentRefreshUtils.RegenerateDocument(_document);
            System.GC.Collect();
            System.Threading.Thread.Sleep(TimeOutTimeInterval);

            Progress.SetStatus(Localization.GetString("message0017"));
            Progress.ProgressMargue();
            Progress.HideCancelButton();
            List<EnergyAnalysisUnheatedSpacesData> lstEnergyAnalysisUnheatedSpacesData = null;
            List<string> unHeatedUIDSpacesWithDoor = null;
            // The calculator fills both lists by ref. A null list aborts before the SubTransaction
            // is opened, so nothing is left to roll back.
            if (!_energyCalculator.RecalculateUnheatedTetaInit(ref lstEnergyAnalysisUnheatedSpacesData, ref unHeatedUIDSpacesWithDoor)) return false;
            if (lstEnergyAnalysisUnheatedSpacesData == null) return false;
            // The unheated temperatures for Teta_it are recalculated only when there is at least
            // one unheated space.
            if (lstEnergyAnalysisUnheatedSpacesData.Count > 0)
            {
                Progress.SetStatus(Localization.GetString("message003"));

                if (!_energyCalculator.RecalculateUnheatedTeta_01(lstEnergyAnalysisUnheatedSpacesData, unHeatedUIDSpacesWithDoor, EnergyParametersConstantsBE.Teta_it_ParameterName)) return false;
            }

            DocumentRefreshUtils.RegenerateDocument(_document);
            System.GC.Collect();
            string progressTitleCalculator = Localization.GetString("message001");

            // Groups all changes from the per-space calculation through RecalculateQ so a cancel
            // or a failed recalculation can roll them back together. A Revit SubTransaction needs
            // an enclosing open Transaction, so callers must already have one running.
            SubTransaction subTransaction = new SubTransaction(_document);
            subTransaction.Start();
            System.GC.Collect();
            System.Threading.Thread.Sleep(TimeOutTimeInterval);

            if (_firstRound)
            {
                Progress.SetStatus(progressTitleCalculator);
                Progress.ProgressInit(_energyData.Spaces.Count);
                Progress.ShowCancelButton();
                foreach (agaEnergyAnalysisSpace space in _energyData.Spaces)
                {
                    agaEnergyAnalysisSpace space1 = space;
                    // Unheated spaces are skipped here; their temperatures come from
                    // RecalculateUnheatedTeta_01.
                    if (!space1.IsUnheted)
                    {
                        int count = space.Surfaces.Count;
                        // Spaces with more than 50 surfaces get an extra garbage collection and
                        // pause before and after their calculation.
                        if (count > 50)
                        {
                            System.GC.Collect();
                            System.Threading.Thread.Sleep(TimeOutTimeInterval);
                        }
                        try
                        {
                            Progress.SetComment(space.SpatialElement.Number);
                        }
                        catch
                        {
                        }
                        _energyCalculator.CalculateEnergy4Space(ref space1, true);
                        if (count > 50)
                        {
                            System.GC.Collect();
                            System.Threading.Thread.Sleep(TimeOutTimeInterval);
                        }
                    }

                    Progress.ProgressNext();
                    // A cancel rolls back everything done in the SubTransaction so far and ends
                    // the pass.
                    if (Progress.WasTerminatedByUser)
                    {
                        SubTransactionUtilities.RollBack(subTransaction);
                        return false;
                    }
                }
                Progress.HideCancelButton();
                Progress.SetComment("");
                Progress.ProgressMargue();
                DocumentRefreshUtils.RegenerateDocument(_document);
                System.GC.Collect();
                System.Threading.Thread.Sleep(TimeOutTimeInterval);

                Progress.SetStatus(Localization.GetString("message017"));
                _energyCalculator.RefreshRoomData();
                DocumentRefreshUtils.RegenerateDocument(_document);
                System.GC.Collect();
                System.Threading.Thread.Sleep(TimeOutTimeInterval);

                // Writes the WD and WE temperature parameters that later passes read through
                // RecalculateUnheatedTeta_01.
                RecalculateTeta(_energyCalculator);
                DocumentRefreshUtils.RegenerateDocument(_document);
                System.GC.Collect();
                System.Threading.Thread.Sleep(TimeOutTimeInterval);
            }



            if (CalculationAlgorithm == CalculationAlgorithmEnum.Energy)
            {
                // From the second pass on, unheated temperatures are also recalculated against the
                // WD and WE parameters, which the first pass wrote through RecalculateTeta.
                if (!_firstRound)
                {
                    if (!_energyCalculator.RecalculateUnheatedTeta_01(lstEnergyAnalysisUnheatedSpacesData, unHeatedUIDSpacesWithDoor, EnergyParametersConstantsBE.Teta_it_WD_ParameterName))
                    {
                        subTransaction.RollBack();
                        return false;
                    }
                    if (!_energyCalculator.RecalculateUnheatedTeta_01(lstEnergyAnalysisUnheatedSpacesData, unHeatedUIDSpacesWithDoor, EnergyParametersConstantsBE.Teta_it_WE_ParameterName))
                    {
                        subTransaction.RollBack();
                        return false;
                    }
                }

                DocumentRefreshUtils.RegenerateDocument(_document);
                System.GC.Collect();
                // Q is recalculated only under the Energy algorithm, after the temperatures above
                // are in place.
                _energyCalculator.RecalculateQ();
                DocumentRefreshUtils.RegenerateDocument(_document);
                System.GC.Collect();
            }

            // Reached only when no earlier step returned; every early return inside the
            // SubTransaction goes through a rollback first.
            subTransaction.Commit();
            System.GC.Collect();


            return true;
        }


        private void SetFi(agaEnergyAnalysisSpace space)
        {
        }

        private void RecalculateTeta(EnergyCalculator ec)
        {
            foreach (agaEnergyAnalysisSpace space in _energyData.Spaces)
            {
                //Teta_it_WD/Teta_it_WE
                double teta_it_WD = 0.0;
                double teta_it_WE = 0.0;

                // For each space, asks the calculator for the WD and WE temperatures and writes
                // them to the two space parameters, then regenerates once. Both values start at
                // 0.0 and are passed by ref, so 0.0 is written if the calculator leaves them
                // unchanged.
                agaEnergyAnalysisSpace space1 = space;
                ec.GetSpaceElementTeta_it_Parameters(ref space1, ref teta_it_WD, ref teta_it_WE);
                ec.SetParameterTeta(space.SpatialElement, EnergyParametersConstantsBE.Teta_it_WD_ParameterName, teta_it_WD);
                ec.SetParameterTeta(space.SpatialElement, EnergyParametersConstantsBE.Teta_it_WE_ParameterName, teta_it_WE);
            }
            DocumentRefreshUtils.RegenerateDocument(_document);

        }

        private void SetCorners(agaEnergyAnalysisSpace space, ref int index)
        {
            string name = space.SpatialElement.Name;

            // Takes the space's exterior-wall surfaces and splits the first polyloop of each into
            // lines. Every equal pair of lines coming from two different walls becomes one Corner
            // additional object on the space. Each matching line pair yields its own corner, so
            // two walls sharing two equal edges give two corners.
            var list = space.Surfaces.Select(item => new { item, st = item.EnergyElement.SurfaceType }).
                Where(c => c.st == EnergyAnalysisSurfaceType.ExteriorWall).
                Select(c => new { c.item, id = ElementIdExtensions.IntOrLong(c.item.OriginatingElement.Id) }).
                ToList();

            // A space without exterior wall surfaces gets no corners.
            if (list.Count > 0)
            {

                List<SurfaceData> listSurfaceData = new List<SurfaceData>();
                foreach (var item in list)
                {
                    Polyloop p = item.item.EnergyElement.GetPolyloops().FirstOrDefault();

                    foreach (Autodesk.Revit.DB.Line l in PolyLoopUtils.GetLines(_uiApp.Application, p))
                    {
                        listSurfaceData.Add(new SurfaceData(l, item.item));
                    }


                }
                // j starts after i so each pair of lines is compared once.
                for (int i = 0; i < listSurfaceData.Count; i++)
                {
                    for (int j = i + 1; j < listSurfaceData.Count; j++)
                    {
                        if (LineUtils.AreLinesEqual(listSurfaceData[i].Line, listSurfaceData[j].Line))
                        {
                            // Only pairs where both surfaces come from walls, and from two
                            // different walls, count.
                            if (listSurfaceData[i].Surface.OriginatingElement is Wall && listSurfaceData[j].Surface.OriginatingElement is Wall)
                            {
                                if (listSurfaceData[i].Surface.OriginatingElement.UniqueId != listSurfaceData[j].Surface.OriginatingElement.UniqueId)
                                {

                                    Wall wallI = listSurfaceData[i].Surface.OriginatingElement as Wall;
                                    Wall wallJ = listSurfaceData[j].Surface.OriginatingElement as Wall;

                                    if (wallI != null && wallJ != null)
                                    {
                                        // When exactly one of the two walls is a curtain wall, the
                                        // pair is skipped; two curtain walls still form a corner.
                                        if (wallI.WallType.Kind == WallKind.Curtain || wallJ.WallType.Kind == WallKind.Curtain)
                                        {
                                            if (wallI.WallType.Kind != wallJ.WallType.Kind) continue;
                                        }
                                    }

                                    // The corner's data list holds, in order, the shared line, the
                                    // first surface and the second surface.
                                    List<object> data = new List<object>();
                                    data.Add(listSurfaceData[i].Line);
                                    data.Add(listSurfaceData[i].Surface);
                                    data.Add(listSurfaceData[j].Surface);

                                    agaEnergyAnalysisAdditionalObject oea = new agaEnergyAnalysisAdditionalObject(space.SpatialElement, data, EnergyAnalysisAdditionalObjectTypeEnum.Corner);
                                    oea.Description = listSurfaceData[i].Surface.OriginatingElement.Id + " - " + listSurfaceData[j].Surface.OriginatingElement.Id;
                                    // Height and perimeter are both the shared line's length, kept
                                    // in internal units; SetRow converts them for display.
                                    oea.Height = listSurfaceData[i].Line.Length;
                                    oea.Perimeter = listSurfaceData[i].Line.Length;
                                    oea.Type = "C";

                                    // Returns "E", "I" or an empty string; see GetExposure4Corner.
                                    oea.Exposure = GetExposure4Corner(listSurfaceData, listSurfaceData[i], listSurfaceData[j]);

                                    // Incremented before use, so the first corner of a pass gets
                                    // 1.
                                    index++;
                                    // Joins both orientations, room number, exposure, type and
                                    // index. Example: orientations "N" and "E", room "101",
                                    // exposure "E" and index 3 give "NE-101-E-C-3".
                                    oea.Name = listSurfaceData[i].Surface.Orientation + listSurfaceData[j].Surface.Orientation + "-" + space.SpatialElement.Number + "-" + oea.Exposure + "-" + oea.Type + "-" + index;

                                    space.AddAdditionalObject(oea);

                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetDkc(agaEnergyAnalysisSpace space)
        {
            try
            {
                string name = space.SpatialElement.Name;

                // Groups the space's exterior wall surfaces by the direction of their walls'
                // location curves and sets the Dkc parameter from the groups. One group gives 1.0.
                // Otherwise it counts the groups that have any openings: 0 gives 1.0, 1 gives 1.1,
                // 2 or more give 1.2. Example: north and south walls with windows plus an east
                // wall with a window form 2 groups, both with openings, so 1.2. Exceptions are
                // swallowed, which can leave Dkc unchanged.
                var list = space.Surfaces.Select(item => new { item, st = item.EnergyElement.SurfaceType }).
                    Where(c => c.st == EnergyAnalysisSurfaceType.ExteriorWall).
                    Select(c => new { c.item }).
                    ToList();

                if (list.Count > 0)
                {
                    int iCount = 0;

                    // The first wall opens the first group; each later wall joins the first group
                    // holding a parallel or antiparallel member, or starts a new group.
                    List<List<SurfaceData>> listLists = new List<List<SurfaceData>>();
                    List<SurfaceData> listSurfaceData0 = new List<SurfaceData>();
                    XYZ firstWallVector = VectorUtils.GetVectorOfCurve(LocationUtils.GetLocationCurveCurve(list[0].item.OriginatingElement));
                    listSurfaceData0.Add(new SurfaceData(firstWallVector, list[0].item));
                    listLists.Add(listSurfaceData0);
                    iCount++;

                    for (int i = 1; i < list.Count; i++)
                    {
                        var v = list[i];

                        XYZ wallVector = VectorUtils.GetVectorOfCurve(LocationUtils.GetLocationCurveCurve(v.item.OriginatingElement));

                        bool needToAdd = false;

                        foreach (var listTemp in listLists)
                        {
                            foreach (SurfaceData sdTemp in listTemp)
                            {
                                XYZ sdTempVector = sdTemp.Vector;
                                // A null angle skips the comparison for that member.
                                double? d = AngleUtils.GetAngleNullable(wallVector, sdTempVector);

                                if (d != null)
                                {
                                    double d2 = (double)d;
                                    // Within 0.001 rad of 0 or π counts as the same direction, so
                                    // opposite walls share a group.
                                    if (Math.Abs(d2) < 0.001 || Math.PI - Math.Abs(d2) < 0.001)
                                    {
                                        // Stores the matched member's vector, so every member of a
                                        // group carries the first wall's vector.
                                        listTemp.Add(new SurfaceData(sdTempVector, v.item));
                                        needToAdd = true;
                                        break;
                                    }
                                }
                            }
                            if (needToAdd) break;
                        }
                        if (!needToAdd)
                        {
                            List<SurfaceData> listSurfaceData = new List<SurfaceData>();
                            XYZ newGroupVector = VectorUtils.GetVectorOfCurve(LocationUtils.GetLocationCurveCurve(list[i].item.OriginatingElement));
                            listSurfaceData.Add(new SurfaceData(newGroupVector, list[i].item));
                            listLists.Add(listSurfaceData);
                            iCount++;
                        }
                    }

                    // When the parameter object cannot be read, the value is written through
                    // SetParameterValue as 1.0 instead.
                    Parameter oParameter = ParameterUtilsAc.GetParameter(space.SpatialElement, EnergyParametersConstantsBE.Dkc_ParameterName);
                    if (oParameter != null)
                    {
                        if (listLists.Count == 1)
                        {
                            oParameter.Set(1.0);
                        }
                        else
                        {
                            List<bool> groupsWithOpenings = new List<bool>();
                            foreach (var liste in listLists)
                            {
                                // Sorting by opening count puts the surface with the most openings
                                // first, so a group counts as having openings when any member has
                                // at least one.
                                var lista = liste.Select(item => new { item, openingsCount = item.Surface.Openings.Count() }).OrderByDescending(c => c.openingsCount).Select(c => new { Number = c.item.Surface.EnergySpace.SpatialElement.Number, elementName = c.item.Surface.EnergySpace.SpatialElement.Name, c.item, OpeningsCount = c.openingsCount }).ToList();

                                if (lista.Count > 0)
                                {
                                    if (lista[0].OpeningsCount > 0)
                                    {
                                        groupsWithOpenings.Add(true);
                                    }
                                }
                            }

                            if (groupsWithOpenings.Count == 0)
                            {
                                oParameter.Set(1.0);
                            }
                            else if (groupsWithOpenings.Count == 1)
                            {
                                oParameter.Set(1.1);
                            }
                            else if (groupsWithOpenings.Count > 1)
                            {
                                oParameter.Set(1.2);
                            }
                        }
                    }
                    else
                    {
                        ParameterUtilsAc.SetParameterValue(space.SpatialElement, EnergyParametersConstantsBE.Dkc_ParameterName, 1.0);
                    }
                }
                else
                {
                    // A space without exterior walls also gets Dkc 1.0.
                    ParameterUtilsAc.SetParameterValue(space.SpatialElement, EnergyParametersConstantsBE.Dkc_ParameterName, 1.0);
                }
            }
            catch (Exception)
            {
            }
        }

        private bool SetSpatialElements()
        {
            // Links each surface back to its space and resolves the ToRoom numbers of surfaces and
            // openings into spatial elements through GetSpatialElement. Returns false when the
            // user cancels.
            Progress.SetStatus(Localization.GetString("message002"));
            Progress.ProgressInit(_energyData.Spaces.Count);
            Progress.ShowCancelButton();
            foreach (agaEnergyAnalysisSpace space in _energyData.Spaces)
            {
                try
                {
                    Progress.SetComment(space.SpatialElement.Number);
                }
                catch
                {
                }

                foreach (var surfacee in space.Surfaces)
                {
                    surfacee.EnergySpace = space;

                    // An empty or null ToRoom leaves ToRoomSpatialElement unset.
                    if (surfacee.ToRoom != null && surfacee.ToRoom != "")
                    {
                        surfacee.ToRoomSpatialElement = GetSpatialElement(surfacee.ToRoom);
                    }
                    foreach (var opening in surfacee.Openings)
                    {
                        if (opening.ToRoom != null && opening.ToRoom != "")
                        {
                            opening.ToRoomSpatialElement = GetSpatialElement(opening.ToRoom);
                        }
                    }
                }

                if (Progress.WasTerminatedByUser) return false;
                Progress.ProgressNext();
            }
            Progress.SetComment("");
            Progress.HideCancelButton();
            Progress.ProgressMargue();
            return true;
        }

        private SpatialElement GetSpatialElement(string Number)
        {
            // Returns the spatial element whose Number matches, but only when exactly one matches;
            // no match or duplicate numbers give null.
            SpatialElement spatialElement = null;

            var list = _spatialElementsRvt.Where(item => item != null).Select(item => new { item, number = item.Number }).
                Where(c => c.number == Number).
                Select(c => new { c.number, c.item });

            if (list.Count() == 1) spatialElement = list.First().item;

            return spatialElement;
        }

        private void FillAnalyticalSpacesData(ref DataTable dt)
        {
            // Adds a column holding the EnergyAnalysisSpace and fills one row per space whose
            // element is found. The table must already have an "AGAElementHid" column, since the
            // row indexer throws otherwise.
            dt.Columns.Add(GlobalConstantsAnalysis.Field_EnergyAnalysisObject, typeof(EnergyAnalysisSpace));
            foreach (EnergyAnalysisSpace eaSpace in _energyAnalysisSpacesFromRevitModel)
            {
                Element element = ElementUtils.CollectorUtils.GetElement(_document, eaSpace.CADObjectUniqueId);
                if (element != null)
                {
                    DataRow dr = dt.NewRow();

                    ElementInfoCS eics = new ElementInfoCS(element, true);
                    dr["AGAElementHid"] = eics;

                    dr[GlobalConstantsAnalysis.Field_EnergyAnalysisObject] = eaSpace;

                    dt.Rows.Add(dr);
                }
            }
        }

        private void GetAnalyticalSpacesData(ref List<ElementInfoCS> _allElements, ref HashSet<ElementInfoCS> _selectedElements, ref List<EnergyAnalysisSpace> energyAnalysisSpace)
        {
            // Replaces all three ref arguments and re-reads the spaces from Model, which must be
            // set. Every element found goes into both the full list and the selection set, so all
            // start selected.
            _allElements = new List<ElementInfoCS>();
            _selectedElements = new HashSet<ElementInfoCS>();
            energyAnalysisSpace = this.Model.GetAnalyticalSpaces().ToList();
            for (int i = 0; i < energyAnalysisSpace.Count; i++)
            {
                EnergyAnalysisSpace eaSpace = energyAnalysisSpace[i];
                Element element = ElementUtils.CollectorUtils.GetElement(_document, eaSpace.CADObjectUniqueId);
                if (element != null)
                {
                    ElementInfoCS eics = new ElementInfoCS(element, true);
                    _allElements.Add(eics);
                    _selectedElements.Add(eics);
                }
            }
        }

        private void SetSurfaces(SpatialElement room, ref EnergyAnalysisSurface surface, ref TreeNode node, ref double areaNetto)
        {
            // Builds the openings subtree for a raw Revit surface, grouped by opening type and
            // ordered by name. Each opening's AreaNetto equals its gross area. areaNetto returns
            // the summed gross area of all openings. Example: openings of 2.0 and 1.5 give 3.5,
            // and a null surface gives 0.
            areaNetto = 0.0;
            if (surface != null)
            {
                IList<EnergyAnalysisOpening> list = surface.GetAnalyticalOpenings();

                var listTypes = list.Select(item => new { item, openingType = item.OpeningType.ToString() }).OrderBy(c => c.openingType).Select(c => c.openingType).Distinct();

                //master table
                foreach (var itemOpeningType in listTypes)
                {
                    TreeNode nodeOpeningType = node.Nodes.Add(itemOpeningType);


                    //table for type
                    DataTable dtOpeningType = GetDataTable();
                    object typeTag = dtOpeningType;
                    nodeOpeningType.Tag = new TreeViewNodeCommands(TreeViewNodeCommandType.DescriptionData, ref typeTag);

                    var listItems = list.Select(item => new { item, openingType = item.OpeningType.ToString() }).Where(c => c.openingType == itemOpeningType).Select(item => new { item.item, name = item.item.Name }).OrderBy(c => c.name);
                    //temporary table for unit type
                    foreach (var itemGeometry in listItems)
                    {
                        EnergyAnalysisOpening opening = itemGeometry.item;
                        object tagItem = opening;

                        DataTable dtOpening = GetDataTable();

                        DataRow drTypeData = dtOpeningType.NewRow();
                        DataRow drItemData = dtOpening.NewRow();

                        string description = opening.OriginatingElementDescription;
                        drTypeData["Description"] = description;
                        drItemData["Description"] = description;

                        double height = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(opening.Height, _document, 3);
                        drTypeData["Height"] = height;
                        drItemData["Height"] = height;

                        double width = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(opening.Width, _document, 3);
                        drTypeData["Width"] = width;
                        drItemData["Width"] = width;

                        Polyloop polyloop = opening.GetPolyloops().FirstOrDefault();
                        double areaBrutto = polyloop == null ? 0.0 : UnitsFromApiConversionExtensionMethods.Document_Area_DUT_FromApi(polyloop.ComputeArea(), _document, 3);

                        drTypeData["AreaBrutto"] = areaBrutto;
                        drItemData["AreaBrutto"] = areaBrutto;
                        drTypeData["AreaNetto"] = areaBrutto;
                        drItemData["AreaNetto"] = areaBrutto;

                        areaNetto = areaNetto + areaBrutto;

                        dtOpeningType.Rows.Add(drTypeData);
                        dtOpening.Rows.Add(drItemData);

                        TreeNode itemNode = nodeOpeningType.Nodes.Add(itemGeometry.name);

                        TreeViewNodeCommands itemCommands = new TreeViewNodeCommands(TreeViewNodeCommandType.GeometryData, ref tagItem);
                        object openingTag = dtOpening;
                        itemCommands.AddCommand(TreeViewNodeCommandType.DescriptionData, ref openingTag);
                        itemNode.Tag = itemCommands;
                    }
                }
            }
        }

        private ParameterDefinitions InitParameterDefinitions()
        {
            try
            {
                // Locates the normative library path and the standard's directory, then
                // deserializes the transmission parameter definitions from the two named files
                // there. Returns null when any step yields null or throws.
                string libPath = CalculationStandard.GetNormativeLibraryPath(_libraryLocation);
                if (libPath != null)
                {
                    string directory = CalculationStandard.GetDirectory(_document, libPath, true, true);
                    if (directory != null)
                    {
                        string directoryFullName = System.IO.Path.Combine(libPath, directory);
                        return ParameterDefinitions.DeserializeXml(_uiApp, directoryFullName, "TransmitionBuiltInParameters.xml", "TransmitionBuiltInParameters.txt");
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private bool CheckParametersAll(ParameterDefinitions oParameterDefinitions, bool showData)
        {
            // Returns true when every defined parameter exists. Otherwise it returns false, after
            // showing the missing parameters when showData is set or a message came back and a
            // table exists. The table is sorted by NotFoundType and then Name, and the message,
            // when present, replaces the default title.
            try
            {
                DataTable dtWrongParameters;
                string message;
                if (oParameterDefinitions.CheckParameters(out dtWrongParameters, out message))
                {
                    return true;
                }
                else
                {
                    if (showData || !String.IsNullOrEmpty(message))
                    {
                        if (dtWrongParameters != null)
                        {
                            string title = "Not Found Parameters";
                            if (!String.IsNullOrEmpty(message))
                            {
                                title = message;
                            }

                            Progress.Hide();

                            dtWrongParameters.DefaultView.Sort = "NotFoundType, Name";

                            FormShowData instance = new FormShowData(dtWrongParameters.DefaultView, title, DataGridViewSelectionMode.FullRowSelect, new bool[] { false, true, true, false, true }, new int[] { 10, 100, 200, 10, 200 }, new string[] { "ParameterDefinition", "Parameter Name", "Categories", "vz", "Comments" }, -1, new System.Drawing.Size(550, 300), null) { HideCancelButton = true };
                            instance.ShowDialog();
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private bool CheckParametersValuesAll(ParameterDefinitions oParameterDefinitions, bool showData)
        {
            try
            {
                // Builds a table of elements whose required parameters are missing or empty. The
                // model is initialized first when needed. It checks the flagged definitions per
                // category, Teta_itwe on every space, the project-information definitions and the
                // special checks. If any row results, it shows them with a show-elements context
                // menu and returns false. An exception also returns false.
                if (Model == null)
                {
                    if (InitModel() != Result.Succeeded) return false;
                }
                if (_energyData == null) return false;
                if (_energyData.Spaces == null) return false;

                Progress.SetStatus(Localization.GetString("message016"));

                Dictionary<string, Element> dicElements = _energyData.GetElements();

                // Also initializes _parameterDataManager, which AddRow needs.
                DataTable dt = CreateDataTable();

                // Only definitions flagged CheckValue take part in the value checks.
                List<MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions.ParameterDefinition> lstDB = oParameterDefinitions.Parameters.Where(pd => pd.CheckValue).ToList();

                //фоурах по све категорије
                foreach (var cat in dicElements.Values.Select(element => new { element, catId = ElementIdExtensions.IntOrLong(element.Category.Id) }).Select(c => new { catId = c.catId }).Distinct().ToList())
                {
                    // The flagged definition names that apply to the current category id.
                    var lstPD = lstDB.SelectMany(pd => pd.Categories, (pd, pdcatId) => new { pd, pdcatId }).Where(c => c.pdcatId.Id == cat.catId).Select(c => new { c.pd.Name, c.pdcatId.Id }).ToList();

                    //фоурах по све елементе

                    var listElements = dicElements.Values.Where(element => ElementIdExtensions.IntOrLong(element.Category.Id) == cat.catId);

                    // Every element of the current category is checked against every applicable
                    // definition.
                    foreach (var element in listElements)
                    {
                        //фоурах по све параметре
                        foreach (var itempd in lstPD)
                        {
                            CheckValue(ref dt, element, itempd.Name);
                        }
                    }
                }


                //анализна простори/ТЕТА_64
                foreach (agaEnergyAnalysisSpace s in _energyData.Spaces)
                {
                    // Teta_itwe is checked for presence and value only; 0.0 is accepted.
                    CheckValue(ref dt, s.SpatialElement, EnergyParametersConstantsBE.Teta_itwe_ParameterName, false);
                }

                //ИНФОРМАЦИЈЕ О ПРОЈЕКТУ

                var lstPDProjectInfo = lstDB.SelectMany(pd => pd.Categories, (pd, pdcatId) => new { pd, pdcatId }).Where(c => c.pdcatId.Id == (long)BuiltInCategory.OST_ProjectInformation).Select(c => new { c.pd.Name, c.pdcatId.Id }).ToList();
                // Project information is checked against the definitions bound to
                // OST_ProjectInformation, whose enum value is cast to long to compare with the
                // definition's category id.
                Element projectInfoElement = _document.ProjectInformation;
                foreach (var itempd in lstPDProjectInfo)
                {
                    CheckValue(ref dt, projectInfoElement, itempd.Name);
                }

                // Special checks add to the same table before its row count is tested.
                CheckParameterValuesSpecial(ref dt, dicElements);

                if (dt.Rows.Count > 0)
                {
                    #region TermodynamicBuildingModel

                    Progress.Hide();

                    string title = Localization.GetString("message014");
                    FormShowData formShowData = new FormShowData(dt.DefaultView, title, DataGridViewSelectionMode.FullRowSelect, new bool[] { true }, new int[] { 75 }, null, -1, new System.Drawing.Size(550, 300), null) { HideCancelButton = true };
                    formShowData.InitGridContextMenuStrip(formShowData);
                    // The show-elements menu item is added only once the form is shown, through
                    // the handler below.
                    formShowData.ShowDataAfterShown += CheckParametersValuesAll_ShowDataAfterShown;
                    formShowData.ShowDialog();

                    #endregion

                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private void CheckParametersValuesAll_ShowDataAfterShown(object sender, EventArgs e)
        {
            // Appends a "show element by id" item to the grid context menu prepared by
            // InitGridContextMenuStrip. miShowElements_Click handles the click.
            FormShowData formShowData = sender as FormShowData;
            if (formShowData != null)
            {
                System.Windows.Forms.ToolStripMenuItem miShowElements = new System.Windows.Forms.ToolStripMenuItem();
                miShowElements.Name = "miShowElements";
                miShowElements.Text = Localization.GetString("menuItemShowElementById");
                miShowElements.Click += miShowElements_Click;
                formShowData.GridContextMenuStrip.Items.Add(miShowElements);
            }
        }

        private void CheckParameterValuesSpecial(ref DataTable dt, Dictionary<string, Element> elements)
        {
            // Category ids compared against the element category ids produced by IntOrLong.
            long iCeilings = (long)BuiltInCategory.OST_Ceilings;
            long iDoors = (long)BuiltInCategory.OST_Doors;
            long iFloors = (long)BuiltInCategory.OST_Floors;
            long iRoofs = (long)BuiltInCategory.OST_Roofs;
            long iStructuralFoundation = (long)BuiltInCategory.OST_StructuralFoundation;
            long iWalls = (long)BuiltInCategory.OST_Walls;
            long iWindows = (long)BuiltInCategory.OST_Windows;

            // For ceilings, doors, floors, roofs, structural foundations, walls and windows, the
            // effective U is the instance U when above 0.0001, else the type's U-value. Example:
            // instance U 0 with type U-value 0.35 gives 0.35. Elements without a category get id
            // -1 and drop out.
            var listParameters_U_Wert = elements.Values.Select(element => new { element, catId = element.Category == null ? -1 : ElementIdExtensions.IntOrLong(element.Category.Id) }).Select(c => new { c.element, c.catId, elementType = ElementInfoUtils.GetObjectTypeAsElementType(c.element) }).Select(c => new { c.element, c.catId, c.elementType, u = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(c.element, EnergyParametersConstantsBE.U_ParameterName) }).Select(c => new { c.element, c.catId, c.elementType, c.u, uValue = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(c.elementType, EnergyParametersConstantsBE.U_Value_ParameterName) }).Select(c => new { c.element, c.catId, c.elementType, c.u, c.uValue, ufinal = c.u > 0.0001 ? c.u : c.uValue }).Where(c => c.catId == iCeilings || c.catId == iDoors || c.catId == iFloors || c.catId == iRoofs || c.catId == iStructuralFoundation || c.catId == iWalls || c.catId == iWindows).Select(c => new { element = c.element, elementType = c.elementType, Name = c.element.Name, u = c.u, uValue = c.uValue, c.ufinal, catId = c.catId }).ToList();


            foreach (var item in listParameters_U_Wert)
            {
                // Only when both values are effectively zero is a row added, under the U-value
                // parameter name.
                if (item.ufinal < 0.0001)
                {
                    AddRow(ref dt, item.element, EnergyParametersConstantsBE.U_Value_ParameterName);
                }
            }

            //Ki/ke
            foreach (var i in listParameters_U_Wert.Select(item => new { item.elementType }).Distinct().Select(item => new { uid = item.elementType.UniqueId }).Distinct())
            {
                // Each distinct element type is checked once. Exceptions for a single type are
                // ignored and the loop continues.
                try
                {
                    Element elementType = CollectorUtils.GetElement(_document, i.uid);
                    if (ElementIdExtensions.IntOrLong(elementType.Category.Id) == iFloors || ElementIdExtensions.IntOrLong(elementType.Category.Id) == iRoofs || ElementIdExtensions.IntOrLong(elementType.Category.Id) == iStructuralFoundation || ElementIdExtensions.IntOrLong(elementType.Category.Id) == iWalls)
                    {
                        // Curtain wall types are skipped for these checks.
                        WallType wallType = elementType as WallType;
                        if (wallType != null)
                        {
                            if (wallType.Kind == WallKind.Curtain)
                            {
                                continue;
                            }
                        }
                        // ki, ke, Rse and Rsi are required only under the Energy algorithm.
                        if (CalculationAlgorithm == CalculationAlgorithmEnum.Energy)
                        {
                            CheckValue(ref dt, elementType, EnergyParametersConstantsBE.ki_ParameterName);
                            CheckValue(ref dt, elementType, EnergyParametersConstantsBE.ke_ParameterName);
                            CheckValue(ref dt, elementType, EnergyParametersConstantsBE.Rse_ParameterName);
                            CheckValue(ref dt, elementType, EnergyParametersConstantsBE.Rsi_ParameterName);
                        }
                    }
                }
                catch
                {

                }

            }

            // Инфилтрација преграде
            var listParametersInfiltrationZgrade = elements.Values.Select(element => new { element, elementAsWall = element as Autodesk.Revit.DB.Wall }).Select(c => new { c.element, c.elementAsWall, walKind = c.elementAsWall == null ? WallKind.Unknown : c.elementAsWall.WallType.Kind }).Where(c => c.walKind == WallKind.Curtain).Select(c => new { c.element, c.elementAsWall, c.walKind }).ToList();

            // Curtain walls must carry these six parameters with a value; zero is accepted.
            foreach (var item in listParametersInfiltrationZgrade)
            {
                CheckValue(ref dt, item.elementAsWall, EnergyParametersConstantsBE.Ff_ParameterName, false);
                CheckValue(ref dt, item.elementAsWall, EnergyParametersConstantsBE.Fs_ParameterName, false);
                CheckValue(ref dt, item.elementAsWall, EnergyParametersConstantsBE.Fv_ParameterName, false);
                CheckValue(ref dt, item.elementAsWall, EnergyParametersConstantsBE.Fw_ParameterName, false);
                CheckValue(ref dt, item.elementAsWall, EnergyParametersConstantsBE.Fc_ParameterName, false);
                CheckValue(ref dt, item.elementAsWall, EnergyParametersConstantsBE.g_ParameterName, false);
            }

            // These project-information values must exist and have a value; zero is accepted.
            Element elementProjectInfo = _document.ProjectInformation;
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.k_d1_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.k_d2_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.GroundElevation_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.Delta_kh0_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.Delta_kh10_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.Delta_kh30_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.Delta_ko_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.Delta_kw0_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.Delta_kw6_ParameterName, false);
            CheckValue(ref dt, elementProjectInfo, EnergyParametersConstantsBE.ntv_ParameterName, false);
        }

        private void CheckValue(ref DataTable dt, Element el, string name, bool checkDouble0 = true, bool checHasValue = true)
        {
            // Adds at most one row per call. A row is added when the parameter is missing, when
            // checHasValue is set and the parameter has no value, or when checkDouble0 is set and
            // a double value lies within 1e-05 of zero. Example: a stored 0.000004 is flagged, but
            // an integer 0 is not.
            Parameter p = ParameterUtilsAc.GetParameter(el, name);
            if (p == null)
            {
                AddRow(ref dt, el, name);
                return;
            }
            if (checHasValue)
            {
                if (!p.HasValue)
                {
                    AddRow(ref dt, el, name);
                    return;
                }
            }

            if (checkDouble0)
            {
                if (p.StorageType == StorageType.Double)
                {
                    if (Math.Abs(p.AsDouble()) < 1e-05)
                    {
                        AddRow(ref dt, el, name);
                        return;
                    }
                }
            }
        }


        private DataTable CreateDataTable()
        {
            // Initializes the tooltip manager before building the table, so AddRow can use it.
            // ElementId is the first column, which miShowElements_Click reads from cell 0.
            if (_parameterDataManager == null) _parameterDataManager = ParameterDataManager.Init(_uiApp);

            DataTable dt = new DataTable();
            dt.Columns.Add("ElementId", typeof(int));
            dt.Columns.Add("Category");
            dt.Columns.Add("Family");
            dt.Columns.Add("Type");
            dt.Columns.Add("ParameterName");
            dt.Columns.Add("ToolTip");
            return dt;
        }

        private void AddRow(ref DataTable dt, Element el, string name)
        {
            // Fills one row from the element's info, with a tooltip looked up by parameter name
            // and the element's BuiltInCategory name. Any exception, for example from an element
            // without a category, adds a row with ElementId -1 and a crash marker instead.
            try
            {
                ElementInfoCS eics = new ElementInfoCS(el, true);
                BuiltInCategory bic = (BuiltInCategory)ElementIdExtensions.IntOrLong(el.Category.Id);


                DataRow dr = dt.NewRow();
                dr["ElementId"] = ElementIdExtensions.IntOrLong(el.Id);
                dr["Category"] = eics.Category;
                dr["Family"] = eics.Family;
                dr["Type"] = eics.Type;
                dr["ToolTip"] = _parameterDataManager.GetToolTip(name, bic.ToString());
                dr["ParameterName"] = name;
                dt.Rows.Add(dr);
            }
            catch (Exception)
            {
                dt.Rows.Add(new object[] { -1, "***  Crash  *** " });
            }

        }

        private string GetExposure4Corner(List<SurfaceData> listSurfaceData, SurfaceData sd, SurfaceData sd1)
        {
            try
            {
                // Classifies the corner between two walls as "E" or "I". It takes each surface's
                // polyloop direction, the shared line's start point as the corner, and for each
                // wall a horizontal edge vector leaving the corner. It returns an empty string
                // when a vector is missing, the vectors are collinear, the side test is undecided,
                // or anything throws.
                Wall wall = sd.Surface.OriginatingElement as Wall;
                Wall wall1 = sd1.Surface.OriginatingElement as Wall;

                // The sum of these two directions is the reference for the left/right test below.
                XYZ direction = sd.Surface.EnergyElement.GetPolyloops().FirstOrDefault().Direction;
                XYZ direction1 = sd1.Surface.EnergyElement.GetPolyloops().FirstOrDefault().Direction;

                // Start point of the shared line, used as the corner point.
                XYZ intersectionPoint = CurveUtils.GetEndPoint(sd.Line, 0);
                XYZ up = new XYZ(0, 0, 1);

                // Each vector points along a horizontal edge of that wall, away from the corner.
                XYZ vectorWall = GetVectorFromPoint(intersectionPoint, wall, listSurfaceData);
                XYZ vectorWall1 = GetVectorFromPoint(intersectionPoint, wall1, listSurfaceData);
                if (vectorWall == null || vectorWall1 == null) return String.Empty;

                // the angle between the two wall vectors must be neither 180 degrees (a straight line) nor 0 degrees (the same vector)
                double angle = vectorWall.AngleTo(vectorWall1);
                // Within 0.001 rad of 0 or π, the walls are in line and no corner side exists.
                if (Math.Abs(Math.PI - angle) < 0.001 || Math.Abs(angle) < 0.001) return String.Empty;

                angle = 0;

                BoundingBoxXYZ bb = wall.get_BoundingBox(null);
                double z = bb.Min.Z;
                double z1 = bb.Max.Z;

                BoundingBoxXYZ bb1 = wall1.get_BoundingBox(null);
                double z2 = bb1.Min.Z;
                double z3 = bb1.Max.Z;

                // A point one unit along the first wall, tested against the line through the
                // corner in the summed-direction, with Z as up.
                XYZ point = intersectionPoint + vectorWall;
                Microsoft.VisualBasic.TriState result = VectorUtils.isOnTheLeft(_uiApp.Application, intersectionPoint, direction + direction1, up, point);

                // UseDefault, meaning the side is undecided, yields no exposure.
                if (result == Microsoft.VisualBasic.TriState.UseDefault)
                {
                    return string.Empty;
                }
                // The side decides which vector the angle is measured from, so the angle is taken
                // on a consistent side. AngleOnPlaneTo returns 0 to 2π measured around Z.
                if (result == Microsoft.VisualBasic.TriState.True)
                {
                    angle = vectorWall1.AngleOnPlaneTo(vectorWall, up);
                }
                else if (result == Microsoft.VisualBasic.TriState.False)
                {
                    angle = vectorWall.AngleOnPlaneTo(vectorWall1, up);
                }
                else
                {
                    return String.Empty;
                }

                // Example: from (1,0,0) to (0,1,0) gives π/2, so "I"; the reverse order gives
                // 3π/2, so "E".
                if (angle > Math.PI)
                {
                    return "E";
                }
                else
                {
                    return "I";
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        private XYZ GetVectorFromPoint(XYZ intersectionPoint, Wall wall, List<SurfaceData> listSurfaceData)
        {
            try
            {
                // Keeps line segments of this wall that have an endpoint within 1 internal unit of
                // the corner, then uses the first horizontal one. No horizontal segment gives
                // null.
                var list = listSurfaceData.
                    Select(item => new { item, line = item.Line }).Select(c => new { c.item, pointFirst = CurveUtils.GetEndPoint(c.line, 0) }).Select(c => new { c.item, c.pointFirst, pointSecond = CurveUtils.GetEndPoint(c.item.Line, 1) }).Select(c => new { c.item, c.pointFirst, c.pointSecond, distanceFirst = c.pointFirst.DistanceTo(intersectionPoint) }).Select(c => new { c.item, c.pointFirst, c.pointSecond, c.distanceFirst, distanceSecond = c.pointSecond.DistanceTo(intersectionPoint) }).Where(c => c.item.Surface.OriginatingElement.UniqueId == wall.UniqueId && (c.distanceFirst < 1 | c.distanceSecond < 1)).Select(c => new { line = c.item.Line, pointFirst = c.pointFirst, pointSecond = c.pointSecond }).ToList();



                Autodesk.Revit.DB.Curve selectCurve = null;

                foreach (var item in list)
                {
                    if (CurveUtils.IsHorizontal(item.line))
                    {
                        selectCurve = item.line;
                        break;
                    }
                }
                if (selectCurve == null) return null;

                XYZ pointFirst = CurveUtils.GetEndPoint(selectCurve, 0);
                XYZ pointSecond = CurveUtils.GetEndPoint(selectCurve, 1);

                XYZ vector = null;
                int count = 0;

                // An endpoint counts as far when it is more than the wall's width from the corner,
                // and the vector points from the corner to it. Example: corner at the origin, edge
                // to (10,0,0), width 0.8 gives (1,0,0).
                if (Math.Abs(intersectionPoint.DistanceTo(pointFirst)) > wall.Width)
                {
                    vector = (pointFirst - intersectionPoint).Normalize();
                    count++;
                }

                if (Math.Abs(intersectionPoint.DistanceTo(pointSecond)) > wall.Width)
                {
                    vector = (pointSecond - intersectionPoint).Normalize();
                    count++;
                }

                // Exactly one far endpoint is required. Example: width 0.5 with the near endpoint
                // 0.7 away makes both endpoints far, so the result is null.
                if (count == 1) return vector;

            }
            catch (Exception)
            {
            }
            return null;
        }

        private void SetRow(ref DataTable dtSurfaceType, ref DataTable dtSurface, ref agaDataBase surfaceEA)
        {
            // Adds one row to each table with the same values. Lengths, areas and the perimeter
            // are converted to document units at 3 decimals. Energy values are only rounded to 3
            // decimals. Both tables need every column this method writes, which matches the
            // GetDataTableEnergy layout.
            DataRow drType = dtSurfaceType.NewRow();
            DataRow drItem = dtSurface.NewRow();

            SetValue(ref drType, ref drItem, "Description", surfaceEA.Description);

            double height = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(surfaceEA.Height, _document, 3);
            SetValue(ref drType, ref drItem, "Height", height);

            double width = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(surfaceEA.Width, _document, 3);
            drType["Width"] = width;
            drItem["Width"] = width;

            double areaBrutto = UnitsFromApiConversionExtensionMethods.Document_Area_DUT_FromApi(surfaceEA.AreaBrutto, _document, 3);
            drType["AreaBrutto"] = areaBrutto;
            drItem["AreaBrutto"] = areaBrutto;

            double areaNetto = UnitsFromApiConversionExtensionMethods.Document_Area_DUT_FromApi(surfaceEA.AreaNetto, _document, 3);
            drType["AreaNetto"] = areaNetto;
            drItem["AreaNetto"] = areaNetto;

            drType["Exposure"] = surfaceEA.Exposure;
            drItem["Exposure"] = surfaceEA.Exposure;

            drType["Orientation"] = surfaceEA.Orientation;
            drItem["Orientation"] = surfaceEA.Orientation;




            //////////////////////////////
            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.Qel_ParameterName, Math.Round(surfaceEA.Qel, 3));
            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.Qpsi_ParameterName, Math.Round(surfaceEA.Qpsi, 3));
            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.Qg_ParameterName, Math.Round(surfaceEA.Qg, 3));

            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.Cm_ParameterName, Math.Round(surfaceEA.Cm, 3));
            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.k_ParameterName, Math.Round(surfaceEA.k, 3));
            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.Qso_ParameterName, Math.Round(surfaceEA.Qso, 3));

            SetValue(ref drType, ref drItem, EnergyParametersConstantsBE.Is_ParameterName, Math.Round(surfaceEA.Is, 3));

            drType[EnergyParametersConstantsBE.Hel_ParameterName] = Math.Round(surfaceEA.Hel, 3);
            drItem[EnergyParametersConstantsBE.Hel_ParameterName] = Math.Round(surfaceEA.Hel, 3);

            drType[EnergyParametersConstantsBE.Hg_ParameterName] = Math.Round(surfaceEA.Hg, 3);
            drItem[EnergyParametersConstantsBE.Hg_ParameterName] = Math.Round(surfaceEA.Hg, 3);

            drType[EnergyParametersConstantsBE.Hge_ParameterName] = Math.Round(surfaceEA.Hge, 3);
            drItem[EnergyParametersConstantsBE.Hge_ParameterName] = Math.Round(surfaceEA.Hge, 3);

            drType[EnergyParametersConstantsBE.Hgi_ParameterName] = Math.Round(surfaceEA.Hgi, 3);
            drItem[EnergyParametersConstantsBE.Hgi_ParameterName] = Math.Round(surfaceEA.Hgi, 3);

            drType[EnergyParametersConstantsBE.Hpsi_ParameterName] = Math.Round(surfaceEA.Hpsi, 3);
            drItem[EnergyParametersConstantsBE.Hpsi_ParameterName] = Math.Round(surfaceEA.Hpsi, 3);

            drType[EnergyParametersConstantsBE.Pel_ParameterName] = Math.Round(surfaceEA.Pel, 3);
            drItem[EnergyParametersConstantsBE.Pel_ParameterName] = Math.Round(surfaceEA.Pel, 3);

            drType[EnergyParametersConstantsBE.Pg_ParameterName] = Math.Round(surfaceEA.Pg, 3);
            drItem[EnergyParametersConstantsBE.Pg_ParameterName] = Math.Round(surfaceEA.Pg, 3);

            drType[EnergyParametersConstantsBE.Ppsi_ParameterName] = Math.Round(surfaceEA.Ppsi, 3);
            drItem[EnergyParametersConstantsBE.Ppsi_ParameterName] = Math.Round(surfaceEA.Ppsi, 3);

            drType[EnergyParametersConstantsBE.U_ParameterName] = Math.Round(surfaceEA.U, 3);
            drItem[EnergyParametersConstantsBE.U_ParameterName] = Math.Round(surfaceEA.U, 3);

            drType[EnergyParametersConstantsBE.dw_ParameterName] = Math.Round(surfaceEA.dw, 3);
            drItem[EnergyParametersConstantsBE.dw_ParameterName] = Math.Round(surfaceEA.dw, 3);

            drType[EnergyParametersConstantsBE.dt_ParameterName] = Math.Round(surfaceEA.dt, 3);
            drItem[EnergyParametersConstantsBE.dt_ParameterName] = Math.Round(surfaceEA.dt, 3);

            drType[EnergyParametersConstantsBE.ka_ParameterName] = Math.Round(surfaceEA.ka, 3);
            drItem[EnergyParametersConstantsBE.ka_ParameterName] = Math.Round(surfaceEA.ka, 3);

            drType[EnergyParametersConstantsBE.P_ParameterName] = Math.Round(surfaceEA.P, 3);
            drItem[EnergyParametersConstantsBE.P_ParameterName] = Math.Round(surfaceEA.P, 3);

            drType["Material"] = surfaceEA.Material;
            drItem["Material"] = surfaceEA.Material;


            // Perimeter is converted as a length, like height and width.
            double perimeter = UnitsFromApiConversionExtensionMethods.Document_Length_DUT_FromApi(surfaceEA.Perimeter, _document, 3);
            drType["Perimeter"] = perimeter;
            drItem["Perimeter"] = perimeter;

            drType["Type"] = surfaceEA.Type;
            drItem["Type"] = surfaceEA.Type;

            dtSurfaceType.Rows.Add(drType);
            dtSurface.Rows.Add(drItem);
        }

        private void ParseName2(SpatialElement room, string name, ref DataRow dataRow)
        {
            // Uses the same splitting rules as ParseName1, but writes Orientation, ToRoom,
            // Exposure and Type into the given row. GetDataTable has all four columns;
            // GetDataTableEnergy lacks ToRoom, so with such a row only Orientation is written
            // before the caught exception stops it.
            try
            {
                string roomName = room.Number;

                string toRoom = "";

                int index = 0;
                string exposure = "";

                string[] parts = name.Split('-');
                dataRow["Orientation"] = parts[index];

                index++;
                string part = parts[index];
                string toRoom2 = "";

                index++;
                string exposureOrRoom = parts[index];

                if (exposureOrRoom == "E" || exposureOrRoom == "I" || exposureOrRoom == "U")
                {
                    exposure = exposureOrRoom;
                }
                else
                {
                    toRoom2 = exposureOrRoom;

                    if (part != roomName)
                    {
                        toRoom = part;
                    }
                    else if (toRoom2 != roomName)
                    {
                        toRoom = toRoom2;
                    }

                    index++;
                    exposure = parts[index];
                }

                dataRow["ToRoom"] = toRoom;
                dataRow["Exposure"] = exposure;

                index++;
                dataRow["Type"] = parts[index];
            }
            catch { }
        }

        private DataTable GetDataTable()
        {
            // Column layout for the raw Revit geometry tables built by SetSpaces and SetSurfaces;
            // it has ToRoom but no energy columns.
            DataTable dt = new DataTable();
            dt.Columns.Add("Description");
            dt.Columns.Add("Height", typeof(double));
            dt.Columns.Add("Width", typeof(double));
            dt.Columns.Add("AreaBrutto", typeof(double));
            dt.Columns.Add("AreaNetto", typeof(double));
            dt.Columns.Add("Perimeter", typeof(double));
            dt.Columns.Add("ToRoom");
            dt.Columns.Add("Orientation");
            dt.Columns.Add("Material");
            dt.Columns.Add("Exposure");
            dt.Columns.Add("Type");

            return dt;
        }

        private DataTable GetDataTableEnergy()
        {
            // Column layout for the calculated-data tables. It has the base columns without
            // ToRoom, plus one double column per energy parameter name, each of which SetRow
            // fills.
            DataTable dt = new DataTable();
            dt.Columns.Add("Description");
            dt.Columns.Add("Height", typeof(double));
            dt.Columns.Add("Width", typeof(double));
            dt.Columns.Add("AreaBrutto", typeof(double));
            dt.Columns.Add("AreaNetto", typeof(double));
            dt.Columns.Add("Perimeter", typeof(double));
            dt.Columns.Add("Material");
            dt.Columns.Add("Exposure");
            dt.Columns.Add("Type");
            dt.Columns.Add("Orientation");
            dt.Columns.Add(EnergyParametersConstantsBE.Hel_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Hpsi_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Hg_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Hge_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Hgi_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Pel_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Ppsi_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Pg_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.U_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.dw_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.dt_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.ka_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.P_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Qel_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Qpsi_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Qg_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Cm_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.k_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Qso_ParameterName, typeof(double));
            dt.Columns.Add(EnergyParametersConstantsBE.Is_ParameterName, typeof(double));

            return dt;
        }

        private void SetSurfaces(ref agaEnergyAnalysisSurface eaSurface, ref TreeNode node)
        {
            // Builds the openings subtree for a calculated surface, grouped by opening type and
            // ordered by name. Rows come from SetRow. Unlike the raw-surface overload, it returns
            // no summed area.
            if (eaSurface != null)
            {
                var list = eaSurface.Openings;

                var listTypes = list.Select(item => new { item, openingType = item.EnergyElement.OpeningType.ToString() }).OrderBy(c => c.openingType).Select(c => c.openingType).Distinct();

                //master table
                foreach (var itemOpeningType in listTypes)
                {
                    TreeNode nodeOpeningType = node.Nodes.Add(itemOpeningType);


                    //table for type
                    DataTable dtOpeningType = GetDataTableEnergy();
                    object typeTag = dtOpeningType;
                    nodeOpeningType.Tag = new TreeViewNodeCommands(TreeViewNodeCommandType.DescriptionData, ref typeTag);

                    var listItems = list.Select(item => new { item, openingType = item.EnergyElement.OpeningType.ToString() }).Where(c => c.openingType == itemOpeningType).Select(item => new { item.item, name = item.item.EnergyElement.Name }).OrderBy(c => c.name);
                    //temporary table for unit type
                    foreach (var itemGeometry in listItems)
                    {
                        agaEnergyAnalysisOpening opening = itemGeometry.item;
                        object tagItem = opening;

                        DataTable dtOpening = GetDataTableEnergy();

                        agaDataBase rowData = opening;
                        SetRow(ref dtOpeningType, ref dtOpening, ref rowData);

                        TreeNode itemNode = nodeOpeningType.Nodes.Add(opening.EnergyElement.Name);

                        TreeViewNodeCommands itemCommands = new TreeViewNodeCommands(TreeViewNodeCommandType.GeometryData, ref tagItem);
                        object openingTag = dtOpening;
                        itemCommands.AddCommand(TreeViewNodeCommandType.DescriptionData, ref openingTag);
                        itemNode.Tag = itemCommands;
                    }
                }
            }
        }

        private void SetValue(ref DataRow drType, ref DataRow drItem, string fieldName, object value)
        {
            // The same value goes into the type-level row and the item row.
            drType[fieldName] = value;
            drItem[fieldName] = value;
        }


        /// <summary>
        /// Sets the outdoor temperature of the project's calculation month from the normative data.
        /// </summary>
        /// <returns></returns>
        private bool SetMonthData()
        {
            // Reads the project's Month parameter, where a missing value gives -1 and any negative
            // fails. It loads the PV_A table for the outdoor temperature, which must have exactly
            // one row. The value is taken from the column named after the temperature parameter
            // plus the two-digit month, e.g. month 3 reads column "…03". That value is written to
            // project information and the document regenerated. A missing column or a non-double
            // value throws and returns false.
            try
            {
                ProjectInfo oProjectInfo = _document.ProjectInformation;
                int month = ParameterUtilsAc.GetParameterValueAsInteger(oProjectInfo, EnergyParametersConstantsBE.Month_ParameterName, -1);

                if (month < 0)
                {
                    UtilitiesBE.ShowMessage("message006");
                    return false;
                }

                DataTable data = new NormativeData(_uiApp, _libraryLocation, null).GetDataTableByCalculationParameterName(NormativeData.PV_A_FileNamePrefix, EnergyParametersConstantsBE.Teta_et_ParameterName);

                if (data == null)
                {
                    UtilitiesBE.ShowMessage("message007", new string[] { EnergyParametersConstantsBE.Teta_et_ParameterName });
                    return false;
                }
                else if (data.Rows.Count == 0)
                {
                    UtilitiesBE.ShowMessage("message007", new string[] { EnergyParametersConstantsBE.Teta_et_ParameterName });
                    return false;
                }
                else if (data.Rows.Count > 1)
                {
                    UtilitiesBE.ShowMessage("message008", new string[] { EnergyParametersConstantsBE.Teta_et_ParameterName });
                    return false;
                }
                else
                {
                    DataRow dataRow = data.Rows[0];

                    // The {0:00} format pads single-digit months with a leading zero, so month 3
                    // becomes "03".
                    string monthString = EnergyParametersConstantsBE.Teta_et_ParameterName + String.Format("{0:00}", month);

                    double teta = (double)dataRow[monthString];

                    EnergyCalculator.SetTetaCelcius(oProjectInfo, EnergyParametersConstantsBE.Teta_et_ParameterName, teta);

                    DocumentRefreshUtils.RegenerateDocument(_document);

                    return true;

                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        #endregion
    }
    #endregion

}
