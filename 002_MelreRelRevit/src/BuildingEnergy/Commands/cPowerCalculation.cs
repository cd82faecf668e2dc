/*
 * Revit command that runs the PowerCalculation action: Execute passes the UIApplication to Start,
 * which configures a Core object, starts it and returns its Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cPowerCalculation : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Static, so shared across Core instances and overwritten by each command.
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "PowerCalculation";
            c.transactionName = Ac.Mui.Localization.GetString("commandPowerCalculation");
            c.Start();
            // c.Result is read after Start finishes.
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns true whatever the application state or selected categories.
            return true;
        }
    }
}
