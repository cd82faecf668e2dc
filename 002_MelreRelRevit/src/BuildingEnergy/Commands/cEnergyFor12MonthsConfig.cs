/*
 * Entry point for the EnergyFor12MonthsConfig action: Revit calls Execute, which forwards the
 * UIApplication to Start, where a Core object does the work.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cEnergyFor12MonthsConfig : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "EnergyFor12MonthsConfig";
            // The localized string becomes the Core transaction name; with TransactionMode.Manual
            // Revit opens no transaction itself, so any model change must happen in a transaction
            // the command opens.
            c.transactionName = Ac.Mui.Localization.GetString("commandEnergyFor12MonthsConfig");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns true for every application and category set.
            return true;
        }
    }
}
