/*
 * Revit command for the PowerCalculationCool action; it fills in a Core object with the action and
 * a localized transaction name, runs it, and returns the Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cPowerCalculationCool : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Assigned on the type, so every Core instance uses this UIApplication until another
            // command replaces it.
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "PowerCalculationCool";
            c.transactionName = Ac.Mui.Localization.GetString("commandPowerCalculationCool");
            c.Start();
            // Result reflects Core's outcome, read after Start.
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Always enabled, whatever is selected.
            return true;
        }
    }
}
