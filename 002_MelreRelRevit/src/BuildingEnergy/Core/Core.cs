/*
 * Runs the BuildingEnergy commands against the active Revit document. Start passes
 * StartWithProtection, which checks the BuildingEnergy licence and then calls StartProtected, to
 * Licenses.LaunchProtectedTool. StartProtected prepares culture and application-domain settings
 * and opens one transaction named transactionName. It then dispatches on the action string to a
 * private handler and commits only when that handler returns Succeeded, rolling back otherwise.
 * Handlers show configuration or editing forms, run an energy or power calculation through a
 * detail model built on the library folder, or roll the shared transaction back and pass control
 * to an AnalyseQuantities run. The static uiApp and the action and transactionName fields must be
 * set before Start is called.
 */
using Ac.Gui.Forms;
using Ac.Mui;
using Ac.Products;
using Ac.Products.Licence;
using MelreRel.ElementUtils;
using MelreRel.ElementUtils.ExtensibleStorageUtils;
using MelreRel.Licensing;
using MelreRel.ProgressBar;
using MelreRel.Revit.BuildingEnergy.Analysis;
using MelreRel.Revit.BuildingEnergy.Commands;
using MelreRel.Revit.BuildingEnergy.Controllers;
using MelreRel.Revit.BuildingEnergy.Properties;
using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.BID.AnalyzeQuantities;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Controls.DataReader;
using MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Utilities;
using MelreRel.Utilities.AppDomainUtils;
using ApplicationData = MelreRel.Revit.BuildingEnergy.Properties.Resources;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Category = Autodesk.Revit.DB.Category;


namespace MelreRel.Revit.BuildingEnergy.Core
{
    /// <summary>
    /// Each StartProtected call creates and disposes its own transaction and overwrites DbDocument
    /// and Result, so an instance carries no open transaction from one call to the next.
    /// </summary>
    class Core
    {
        /// <summary>
        /// Command key compared case-sensitively with the switch labels in StartProtected; a value
        /// with no matching label leaves Result at Failed, so the transaction is rolled back.
        /// </summary>
        public string action;
        /// <summary>
        /// Names the transaction opened in StartProtected. It is also used as the configuration
        /// name in SetCalculationConfig and as the message caption in CreateSharedParameters, and
        /// it is passed to the analysis and calculation objects.
        /// </summary>
        public string transactionName;
        public String message;
        public ElementSet elements = null;
        public Document DbDocument = null;
        /// <summary>
        /// Static, so it is shared by every instance; StartProtected reads the active document from
        /// it without a null check, so it must be assigned before Start.
        /// </summary>
        public static UIApplication uiApp = null;
        public Result Result;
        /// <summary>
        /// Static title, reset from the component display name on each StartProtected run and
        /// passed to every energy analysis model built here.
        /// </summary>
        public static string FormProgressTitle = null;
        public static bool ShowInternalMenues = true;

        /// <summary>
        /// The single transaction for a command run; some handlers roll it back early, and
        /// StartProtected then commits or rolls back only while it is still Started.
        /// </summary>
        private Transaction _transaction;

        public void Start()
        {
            Licenses.LaunchProtectedTool(StartWithProtection);
            return;
        }
        public void StartWithProtection()
        {
            // The licence check runs first, so StartProtected, which opens the transaction, is
            // reached only if that check returns without throwing.
            Licenses.CheckForBuildingEnergyLicense();
            StartProtected();
            return;
        }
        public void StartProtected()
        {
            try
            {
                // Culture is reset before the language is read so each run starts from the
                // original culture; the decimal number format is then set to English whatever
                // language was chosen.
                Utils.Culture.ResetCurrentCultureToOriginal();

                //obtener el idioma deseado
                Localization.Language = (ConfigAppDomain.GetDesiredLanguage("en"));
                Utils.Culture.SetEnglishDecimalNumberFormat();

                // config AppDomain directory
                ConfigAppDomain.InitAppDomain(
                    Localization.Language,
                    ApplicationData.ApplicationData_ProductF21,
                    ApplicationData.ApplicationData_SubProductF21,
                    cEHelp.GetHelpURL(),
                    CurrentComponent.Component.DisplayName);



                // Default outcome. If the action matches no case, or a project-information check
                // breaks out of its case, Result stays Failed and the transaction is rolled back.
                // For example, action "CreateParameters" with its dialog closed by Cancel gives
                // Cancelled, which is also rolled back; only Succeeded commits.
                this.Result = Autodesk.Revit.UI.Result.Failed;

                Localization.DebugMode = false;


                // The document is read from the active UI document at the start of each run, so
                // all handlers work on the document that was active when the command began.
                DbDocument = uiApp.ActiveUIDocument.Document;

                FormProgressTitle = CurrentComponent.Component.DisplayName;

                // Created before the switch so every handler runs inside an open transaction; the
                // analysis handlers roll it back first.
                _transaction = new Transaction(DbDocument);

                _transaction.Start(this.transactionName);  // DESACTIVA desde cada uno, si no se hace una nueva transaccion dentro de la principal.



                // Most calculation and project-data cases call IsProjectInformationAccesibile with
                // true and break when it returns false, skipping the handler and leaving Result at
                // Failed. The modify, CreateParameters, vz and analysis cases have no such check.
                // The five Config cases share SetCalculationConfig and differ only in the prefix
                // passed: CP_Q1_, CP_Q12_, CP_QS_, CP_HP_ or CP_CP_.
                switch (action)
                {
                    case "SelectCalculationStandard":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = SelectCalculationStandard();
                        break;
                    case "ModifyElements":
                        Result = ModifyElements();
                        break;
                    case "ModifyElements1":
                        Result = ModifyElements1();
                        break;
                    case "CreateSharedParameters":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = CreateSharedParameters();
                        break;
                    case "ProjectData":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = cProjectData();
                        break;
                    case "CreateParameters":
                        Result = CreateParameters();
                        break;
                    case "EnergyFor1MonthConfig":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = SetCalculationConfig("CP_Q1_");
                        break;
                    case "EnergyFor1Month":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = EnergyFor1Month();
                        break;
                    case "vz":
                        Result = vz();
                        break;
                    case "EnergyFor12MonthsConfig":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = SetCalculationConfig("CP_Q12_");
                        break;
                    case "EnergyFor12Months":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = EnergyFor12Months();
                        break;
                    case "EnergyForSeasonConfig":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = SetCalculationConfig("CP_QS_");
                        break;
                    case "EnergyForSeason":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = EnergyForSeason();
                        break;
                    case "PowerCalculationConfig":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = SetCalculationConfig("CP_HP_");
                        break;
                    case "PowerCalculation":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = PowerCalculation();
                        break;
                    case "PowerCalculationCoolConfig":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = SetCalculationConfig("CP_CP_");
                        break;
                    case "PowerCalculationCool":
                        if (!Extentions.Utilities.GlobalErrorHandler.IsProjectInformationAccesibile(uiApp.ActiveUIDocument.Document, true))
                            break;
                        Result = PowerCalculationCool();
                        break;
                    case "AnalyseParameters":
                        Result = AnalyseParameters();
                        break;
                    case "AnalyseSpaceParameters":
                        Result = AnalyseSpaceParameters();
                        break;
                }

                // The status check is needed because AnalyseParameters and AnalyseSpaceParameters
                // roll the transaction back before returning; a transaction that is no longer
                // Started is neither committed nor rolled back here.
                if (_transaction.GetStatus() == TransactionStatus.Started)
                {
                    if (Result == Result.Succeeded)
                        _transaction.Commit();
                    else
                        _transaction.RollBack();
                }
            }
            catch (Exception exception)
            {
                // The rollback sits in its own try because the transaction may be null, unstarted
                // or already ended when the exception occurred; swallowing that second failure
                // keeps the original exception as the one shown.
                try { _transaction.RollBack(); } catch (Exception) { }

                ExceptionHandler.Show(exception);
            }
            // Disposal and hiding of the progress window run after both the normal path and the
            // exception path, so a failed command still closes its progress display and cancel
            // button.
            _transaction?.Dispose();

            Progress.Hide();
            Progress.HideCancelButton();
        }

        /// <summary>
        /// Opens the parameter-creation dialog with its data reader filtered to project information
        /// and pointed at the library folder. Only an OK close returns Succeeded and lets
        /// StartProtected commit; any other result returns Cancelled and the transaction is rolled
        /// back.
        /// </summary>
        private Result CreateParameters()
        {
            if (new GeneralParameterCreatorForm(
                uiApp,
                Localization.GetString("commandCreateParameters"),
                true)
            {
                DisableButtons = true,
                InsertOnlyYellowFieldsToConfigure = true,
                dataReader = { UseProjectInfoFilter = true, LibraryDirectory = LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) },
                CreateParametersToolTips = true
            }.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return Autodesk.Revit.UI.Result.Succeeded;
            else return Autodesk.Revit.UI.Result.Cancelled;
        }

        /// <summary>
        /// Analiza los parámetros de los elementos. Recibe una lista de categorías 
        /// por seleccion o cuando es necesario por pantalla.
        /// </summary>
        /// <returns></returns>
        private Result AnalyseParameters()
        {
            // name stays empty unless exactly one category is chosen. With an empty name, the file
            // names built first are "groupingap_spap_.xml" and "spap_.xml", and both branches
            // below overwrite them.
            string name = "";
            // Categories come from the current selection first; the category dialog is shown only
            // when that gives none.
            List<Category> categories = SelectionUtils.GetSelectedCategories(uiApp.ActiveUIDocument);

            if (categories.Count == 0)
            {
                ModifyElementsCategories form = new ModifyElementsCategories(new ElementExtentions.DocumentContainer(uiApp, false, true)) { MultiSelect = true };
                // A confirmed dialog replaces the selection with all elements of the chosen
                // categories, so the selection matches the category list. A cancelled dialog
                // returns Cancelled without touching the selection.
                bool ret = form.PromptSelectCategory();
                categories = form.SelectedCategories;
                if (ret)
                {
                    SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);
                    foreach (Category category in categories)
                    {
                        SelectionUtils.SelectElementsByCategory(uiApp.ActiveUIDocument, category, false);
                    }
                }
                else return Result.Cancelled;
            }

            // Covers a dialog that was confirmed with no category chosen.
            if (categories.Count == 0)
                return Result.Cancelled;


            // The shared transaction is rolled back before the analysis starts, and only its name
            // is passed to Proceed; StartProtected then finds it no longer Started and does
            // nothing with it.
            if (_transaction.GetStatus() == TransactionStatus.Started)
                _transaction.RollBack();


            AnalyseQuantities analsys = new AnalyseQuantities();
            analsys.selectedParametersFilePreffix = "spap_";
            analsys.groupingFilePreffix = "groupingap_";



            // configuracion del Form
            AnalyseParametersController formController = new AnalyseParametersController();
            formController.groupingFileName = (analsys.groupingFilePreffix + analsys.selectedParametersFilePreffix + name + ".xml");
            formController.selectedParametersFileName = (analsys.selectedParametersFilePreffix + name + ".xml");
            // File names follow a single category: for a category named Walls they become
            // "groupingap_spap_Walls.xml" and "spap_Walls.xml". Two or more categories use the
            // fixed default files instead.
            if (categories.Count == 1)
            {
                name = categories[0].Name;
                formController.groupingFileName = (analsys.groupingFilePreffix + analsys.selectedParametersFilePreffix + name + ".xml");
                formController.selectedParametersFileName = (analsys.selectedParametersFilePreffix + name + ".xml");
            }
            else
            {
                // poner un agrupado y unas configuraciones por defecto
                formController.groupingFileName = ("groupingap_spap__Default.xml");
                formController.selectedParametersFileName = ("spap__Default.xml");
            }

            analsys.FormController = formController;




            // configuracion MultiCreo
            MultiConfigurationController2 formMultiConfigurationController = new MultiConfigurationController2("APMC01");

            // The sort and filter key is the multi-configuration key with "\_SFS" appended. It is
            // attached to the multi-configuration controller, not to the analysis directly.
            SortFilterController2 formSortFilterController = new SortFilterController2("APMC01\\_SFS");

            formMultiConfigurationController.SortFilterController = formSortFilterController;

            analsys.FormMultiConfigurationController = formMultiConfigurationController;




            analsys.Proceed(uiApp, this.transactionName, null, false);

            // Always Cancelled, whatever Proceed did; the outer transaction was already rolled
            // back, so this value changes nothing in StartProtected.
            return Result.Cancelled;
        }


        private Result AnalyseSpaceParameters()
        {
            // Rolled back before anything else so the analysis runs with no open outer
            // transaction; the Cancelled returned at the end then has no effect in StartProtected.
            if (_transaction.GetStatus() == TransactionStatus.Started)
                _transaction.RollBack();


            try
            {
                String categoryName = "";

                // Only space instances are collected, not their types, and they become the
                // document selection before the analysis runs.
                var collector = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfCategory(BuiltInCategory.OST_MEPSpaces).WhereElementIsNotElementType();
                SelectionUtils.SelectElements(uiApp.ActiveUIDocument, collector);
                // After the loop, categoryName holds the category name of the last space, or stays
                // empty when there are no spaces. The empty case is the "nothing found" check
                // below.
                foreach (Element element in collector)
                {
                    if (element.Category.Name != categoryName)
                        categoryName = element.Category.Name;
                }


                if (string.IsNullOrEmpty(categoryName))
                {
                    UtilitiesBE.ShowMessage("messageNoElementsFound");
                    return Result.Cancelled;
                }


                // The spaps_ and groupingaps_ prefixes keep saved space-analysis files apart from
                // those of AnalyseParameters, which uses spap_ and groupingap_.
                AnalyseQuantities analsys = new AnalyseQuantities { selectedParametersFilePreffix = "spaps_", groupingFilePreffix = "groupingaps_" };


                // configuracion del Form
                AnalyseParametersController formController = new AnalyseParametersController();
                formController.LibraryLocation = LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                    LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) ;
                // With the category name read from the spaces, the names become
                // "groupingaps_spaps_" plus that name plus ".xml", and "spaps_" plus that name
                // plus ".xml".
                formController.groupingFileName = ("groupingaps_spaps_" + categoryName + ".xml");
                formController.selectedParametersFileName = ("spaps_" + categoryName + ".xml");
                formController.DefaultConfiguration = new DefaultConfigurationControler(formController, "BEASP01");


                analsys.FormController = formController;




                // configuracion MultiCreo
                MultiConfigurationController2 formMultiConfigurationController = new MultiConfigurationController2("BEASP01");
                analsys.FormMultiConfigurationController = formMultiConfigurationController;

                SortFilterController2 formSortFilterController = new SortFilterController2("BEASP01\\_SFS");
                formMultiConfigurationController.SortFilterController = formSortFilterController;
                // FromSelection is turned off here, while ModifyElements turns it on whenever
                // elements are selected.
                formSortFilterController.FromSelection = false;



                analsys.Proceed(uiApp, this.transactionName, null, false);
            }
            catch (Exception ex)
            {
                // Exceptions are shown here instead of reaching StartProtected, and the method
                // still returns Cancelled.
                ExceptionHandler.Show(ex);
            }

            return Result.Cancelled;
        }


        /// <summary>
        /// Shared by the five Config actions, whose only difference is the prefix passed to
        /// ManageData; the configuration name is the transaction name. Any result other than
        /// Succeeded, Failed included, becomes Cancelled, so the transaction is rolled back in
        /// either case.
        /// </summary>
        private Result SetCalculationConfig(string prefix)
        {
            NormativeData objNormativeData = new NormativeData(uiApp,
                LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) );
            string configName = this.transactionName;

            if (objNormativeData.ManageData(prefix, configName) != Result.Succeeded)
                return Result.Cancelled;

            return Result.Succeeded;
        }


        /// <summary>
        /// Cooling variant of PowerCalculation. It uses the same HeatingPower algorithm, but sets
        /// CoolingP and sets UseFiGain4Unheated to true instead of false.
        /// </summary>
        private Result PowerCalculationCool()
        {
            Result result = Result.Cancelled;


            // carga de normativa
            String libraryDir = LibraryUtilities.GetLibraryLocation(
                DbDocument.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true);

            acEnergyAnalysisDetailModel energyAnalysisModel = new acEnergyAnalysisDetailModel(
                 uiApp,
                 FormProgressTitle,
                 libraryDir,
                 transactionName);

            energyAnalysisModel.CalculationAlgorithm = EnergyCalculator.CalculationAlgorithmEnum.HeatingPower;
            energyAnalysisModel.CoolingP = true;
            energyAnalysisModel.UseFiGain4Unheated = true;
            // When the parameter check fails, the model's CommitTransaction flag decides the
            // outcome: true returns Succeeded, so StartProtected commits; false returns Cancelled,
            // so it rolls back.
            if (!energyAnalysisModel.CheckAndRecreateParameters())
                return energyAnalysisModel.CommitTransaction ? Result.Succeeded : Result.Cancelled;

            EnergyParametersConstantsBE.SetConstantsFromPackage();
            // WriteParameterQ is static on EnergyCalculator. It is set here and in
            // PowerCalculation just before the calculation; the energy methods in this class do
            // not set it.
            EnergyCalculator.WriteParameterQ = true;
            result = energyAnalysisModel.CalculateEnergy();

            // The model is disposed and released, and a collection is forced, right after the
            // calculation and before the result is returned.
            energyAnalysisModel.Dispose();
            energyAnalysisModel = null;
            GC.Collect();


            // The progress window is hidden here and again at the end of StartProtected.
            Progress.Hide();

            return result;
        }


        /// <summary>
        /// Heating-power calculation. It builds the model on the library folder, runs the parameter
        /// check, loads constants from the package and then calls CalculateEnergy, whose result
        /// decides commit or rollback in StartProtected.
        /// </summary>
        private Result PowerCalculation()
        {
            Result result = Result.Cancelled;


            // carga de normativa
            String libraryDir = LibraryUtilities.GetLibraryLocation(
                DbDocument.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true);

            acEnergyAnalysisDetailModel energyAnalysisModel = new acEnergyAnalysisDetailModel(
                 uiApp,
                 FormProgressTitle,
                 libraryDir,
                 transactionName);

            energyAnalysisModel.CalculationAlgorithm = EnergyCalculator.CalculationAlgorithmEnum.HeatingPower;
            // Set before the parameter check here, while the three energy methods set it to true
            // after the check.
            energyAnalysisModel.UseFiGain4Unheated = false;
            if (!energyAnalysisModel.CheckAndRecreateParameters())
                return energyAnalysisModel.CommitTransaction ? Result.Succeeded : Result.Cancelled;

            EnergyParametersConstantsBE.SetConstantsFromPackage();
            EnergyCalculator.WriteParameterQ = true;
            result = energyAnalysisModel.CalculateEnergy();

            energyAnalysisModel.Dispose();
            energyAnalysisModel = null;
            GC.Collect();


            Progress.Hide();

            return result;
        }


        private Result vz()
        {
            // Returns Cancelled, so this action always ends with the transaction rolled back.
            return Result.Cancelled;
        }


        /// <summary>
        /// One-month energy calculation. It follows the same steps as EnergyForSeason and
        /// EnergyFor12Months and differs only in the Calculate method called.
        /// </summary>
        private Result EnergyFor1Month()
        {
            Result result = Result.Cancelled;


            // carga de normativa
            String libraryDir = LibraryUtilities.GetLibraryLocation(
                DbDocument.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true);

            acEnergyAnalysisDetailModel energyAnalysisModel = new acEnergyAnalysisDetailModel(
                 uiApp,
                 FormProgressTitle,
                 libraryDir,
                 transactionName);

            energyAnalysisModel.CalculationAlgorithm = EnergyCalculator.CalculationAlgorithmEnum.Energy;
            // A failed parameter check returns Cancelled here, with no CommitTransaction test as
            // in the two power methods.
            if (!energyAnalysisModel.CheckAndRecreateParameters())
                return Result.Cancelled;

            energyAnalysisModel.UseFiGain4Unheated = true;
            EnergyParametersConstantsBE.SetConstantsFromPackage();
            result = energyAnalysisModel.CalculateEnergy1m();

            energyAnalysisModel.Dispose();
            energyAnalysisModel = null;
            
            GC.Collect();


            return result;
        }


        /// <summary>
        /// Seasonal variant of the energy calculation; it calls CalculateEnergySeason.
        /// </summary>
        private Result EnergyForSeason()
        {
            Result result = Result.Cancelled;


            // carga de normativa
            String libraryDir = LibraryUtilities.GetLibraryLocation(
                DbDocument.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true);

            acEnergyAnalysisDetailModel energyAnalysisModel = new acEnergyAnalysisDetailModel(
                 uiApp,
                 FormProgressTitle,
                 libraryDir,
                 transactionName);

            energyAnalysisModel.CalculationAlgorithm = EnergyCalculator.CalculationAlgorithmEnum.Energy;
            if (!energyAnalysisModel.CheckAndRecreateParameters())
                return Result.Cancelled;

            energyAnalysisModel.UseFiGain4Unheated = true;
            EnergyParametersConstantsBE.SetConstantsFromPackage();
            result = energyAnalysisModel.CalculateEnergySeason();

            energyAnalysisModel.Dispose();
            energyAnalysisModel = null;
            GC.Collect();

            return result;
        }


        /// <summary>
        /// Twelve-month variant of the energy calculation; it calls CalculateEnergy12.
        /// </summary>
        private Result EnergyFor12Months()
        {
            Result result = Result.Cancelled;


            // carga de normativa
            String libraryDir = LibraryUtilities.GetLibraryLocation(
                DbDocument.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true);

            acEnergyAnalysisDetailModel energyAnalysisModel = new acEnergyAnalysisDetailModel(
                 uiApp,
                 FormProgressTitle,
                 libraryDir,
                 transactionName);

            energyAnalysisModel.CalculationAlgorithm = EnergyCalculator.CalculationAlgorithmEnum.Energy;
            if (!energyAnalysisModel.CheckAndRecreateParameters())
                return Result.Cancelled;

            energyAnalysisModel.UseFiGain4Unheated = true;
            EnergyParametersConstantsBE.SetConstantsFromPackage();
            result = energyAnalysisModel.CalculateEnergy12();

            energyAnalysisModel.Dispose();
            energyAnalysisModel = null;
            GC.Collect();


            return result;
        }


        /// <summary>
        /// Runs ManageData with the PD_ prefix under a localized name made of two strings joined by
        /// " - ". Its result is returned unchanged, so a Failed result reaches StartProtected as
        /// Failed, unlike SetCalculationConfig.
        /// </summary>
        private Result cProjectData()
        {
            // read all documents and generate configurations if necesary
            NormativeData objNormativeData = new NormativeData(uiApp,
                LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) );
            string configName = Localization.GetString("commandProjectData") + " - " + Localization.GetString("globalCaptionProceedFiles");

            return objNormativeData.ManageData("PD_", configName);
        }

        /// <summary>
        /// Stores the standards library folder for the document through SetDirectory; Succeeded
        /// only when that call returns true.
        /// </summary>
        private Result SelectCalculationStandard()
        {
            try
            {
                // creacion de static de control de fichero
                String path = CalculationStandard.GetNormativeLibraryPath(
                    LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                    LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) );
                // A null path means no standards library was found, and that counts as Cancelled.
                // An exception is shown and also counts as Cancelled.
                if (path != null)
                    if (CalculationStandard.SetDirectory(DbDocument, path))
                        return Result.Succeeded;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Show(ex);
            }

            return Result.Cancelled;
        }


        /// <summary>
        /// Creates the BuildingEnergy shared parameters. A run time stored in the document records
        /// earlier runs, and the user is asked to confirm before a repeat run.
        /// </summary>
        private Result CreateSharedParameters()
        {
            try
            {
                // Old storage schemas are processed before the persistence value is read.
                SchemaUtils.ProceedOldSchemas(uiApp.ActiveUIDocument.Document);
                var persistence = RvtPersistence.Init(uiApp);
                DateTime lastRunDateTime = persistence.GetValueDateTime("BE.CreateParameters.LastRunTime",
                    RvtPersistence.PersistenceTypes.Document);
                // DateTime.MinValue means no earlier run is stored. Otherwise the message shows
                // the previous run time, and answering No returns Cancelled before the new time is
                // stored.
                if (lastRunDateTime != DateTime.MinValue)
                {
                    if (UtilitiesBE.ShowMessageYesNo("message015", transactionName,
                            lastRunDateTime.ToString()) == DialogResult.No)
                        return Result.Cancelled;
                }
                // The new run time is set before the library path and folder are looked up below.
                persistence.SetValue("BE.CreateParameters.LastRunTime", RvtPersistence.PersistenceTypes.Document,
                    DateTime.Now);
                // creacion de static de control de fichero
                String path = CalculationStandard.GetNormativeLibraryPath(
                    LibraryUtilities.GetLibraryLocation(
                        DbDocument.DisplayUnitSystem,
                        LibraryUtilities.GetInstalledLibraryLocation(
                            CurrentComponent.InstalledComponent?.LibraryLocation), true)
                );
                // Either lookup returning null ends in Cancelled. The definitions are read from
                // the xml and txt files inside the folder returned by GetDirectory, combined with
                // the library path.
                if (path != null)
                {
                    String transDir = CalculationStandard.GetDirectory(DbDocument, path, true, true);
                    if (transDir != null)
                    {
                        ParameterDefinitions parameterDefinitions = new ParameterDefinitions(
                            System.IO.Path.Combine(path, transDir), "TransmitionBuiltInParameters.xml",
                            "TransmitionBuiltInParameters.txt", "BuildingEnergy");
                        parameterDefinitions.CreateParameters4BuildingEnergy(uiApp);
                        return Result.Succeeded;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Show(ex);
            }

            return Result.Cancelled;
        }

        /// <summary>
        /// Energy-parameter editor limited to seven categories, with a controller and
        /// multi-configuration settings that are reused across reloads of the form.
        /// </summary>
        private Result ModifyElements()
        {
            ModifyEnergyParametersController controlFormObj = new ModifyEnergyParametersController();
            controlFormObj.LibraryLocation = LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) ;

            controlFormObj.DefaultConfiguration = new DefaultConfigurationControler(controlFormObj, "BEMEP01");



            // configuracion MultiCreo
            MultiConfigurationController2 formMultiConfigurationController =
                new MultiConfigurationController2("BEMC01");
            SortFilterController2 formSortFilterController =
                new SortFilterController2("BEMC01\\_SFS");
            formMultiConfigurationController.SortFilterController =
                formSortFilterController;
            // When any element is selected, the sort filter starts from that selection.
            if (uiApp.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                formSortFilterController.FromSelection = true;



            FormModifyElements2 form;
            bool reload;
            // Each pass builds a new form but reuses the same controllers, so state held by the
            // controllers survives a reload.
            do
            {
                form = new FormModifyElements2(true);
                form.Text = Localization.GetString("commandModifyEnergyParameters");
                form.LibraryLocation = LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                    LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true) ;
                // Category ids are BuiltInCategory values cast to long: walls, doors, windows,
                // spaces, structural foundations, floors and roofs.
                form.CategoryIds = new HashSet<long>()
                { (long)BuiltInCategory.OST_Walls,
                  (long)BuiltInCategory.OST_Doors,
                  (long)BuiltInCategory.OST_Windows,
                  (long)BuiltInCategory.OST_MEPSpaces,
                  (long)BuiltInCategory.OST_StructuralFoundation,
                  (long)BuiltInCategory.OST_Floors,
                  (long)BuiltInCategory.OST_Roofs   };
                form.FormMultiConfigurationController = formMultiConfigurationController;
                form.FormController = controlFormObj;

                // A failure while setting the BID library location is ignored, and the form opens
                // without it.
                try
                {
                    form.elementBrowser.BidLibraryLocation = LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                        LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , false);
                    form.BidLibraryLocation = form.elementBrowser.BidLibraryLocation;
                }
                catch
                {
                }

                form.ShowDialog(uiApp);
                reload = false;
                // Exit codes after the dialog closes: RequireUpdate reopens a new form;
                // DataSelected calls SetFloorParameters and then reopens. PickElementFromDocument
                // lets the user pick one element, reshows the same form and checks again; any
                // other code ends both loops. Each handled code is reset to Ok first so it is not
                // handled twice.
                while (true)
                {
                    if (form.ExitCode == Global.FormExitCodes.RequireUpdate)
                    {
                        form.ExitCode = Global.FormExitCodes.Ok;
                        reload = true;
                        break;
                    }

                    if (form.ExitCode == Global.FormExitCodes.DataSelected)
                    {
                        form.ExitCode = Global.FormExitCodes.Ok;
                        controlFormObj.SetFloorParameters();
                        reload = true;
                        break;
                    }

                    if (form.ExitCode == Global.FormExitCodes.PickElementFromDocument)
                    {
                        SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                        form.ExitCode = Global.FormExitCodes.Ok;
                        form.ShowDialog();
                    }
                    else
                        break;
                }
            } while (reload);

            // The result comes from the last form shown: OK commits in StartProtected, and
            // anything else rolls back.
            if (form.DialogResult == DialogResult.OK)
                return Result.Succeeded;

            return Result.Cancelled;
        }

        /// <summary>
        /// Plain modify-elements dialog with no controllers or category filter. Only the
        /// pick-element exit code is handled: the user picks an element and the same form is
        /// reshown until another exit code appears.
        /// </summary>
        private Result ModifyElements1()
        {
            FormModifyElements2 form = new FormModifyElements2(true);
            form.Text = Localization.GetString("commandModifyElements");
            form.LibraryLocation = LibraryUtilities.GetLibraryLocation(DbDocument.DisplayUnitSystem,
                LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation) , true);
            form.ShowDialog(uiApp);
            while (true)
            {
                if (form.ExitCode == Global.FormExitCodes.PickElementFromDocument)
                {
                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                    form.ExitCode = Global.FormExitCodes.Ok;
                    form.ShowDialog();
                }
                else
                    break;
            }
            if (form.DialogResult == DialogResult.OK)
                return Result.Succeeded;
            return Result.Cancelled;
        }
    }
}
