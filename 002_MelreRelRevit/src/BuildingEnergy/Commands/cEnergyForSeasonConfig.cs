/*
 * Launches the EnergyForSeasonConfig action: the UIApplication goes into Core's static uiApp, the
 * action and transaction name into a new instance, then Start runs and its Result is returned.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cEnergyForSeasonConfig : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Delegates to Start.
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "EnergyForSeasonConfig";
            // Localization.GetString supplies the transaction caption from the
            // commandEnergyForSeasonConfig resource key.
            c.transactionName = Ac.Mui.Localization.GetString("commandEnergyForSeasonConfig");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Enabled for every application state and selected category set.
            return true;
        }
    }
}
