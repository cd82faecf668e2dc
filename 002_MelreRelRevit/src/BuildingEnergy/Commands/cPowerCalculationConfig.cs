/*
 * Starts the PowerCalculationConfig action through a new Core object and reports the Result that
 * object ends with.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cPowerCalculationConfig : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Forwards only the application handle.
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Must come before c.Start(): uiApp is a static member, so all Core instances read the
            // same application handle.
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "PowerCalculationConfig";
            // Transaction caption comes from the localized commandPowerCalculationConfig entry.
            c.transactionName = Ac.Mui.Localization.GetString("commandPowerCalculationConfig");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // No availability conditions; enabled everywhere.
            return true;
        }
    }
}
