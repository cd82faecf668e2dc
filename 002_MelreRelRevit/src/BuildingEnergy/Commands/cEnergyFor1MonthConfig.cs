/*
 * Starts the EnergyFor1MonthConfig action by filling in a new Core object and returning the Result
 * it holds after Start.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cEnergyFor1MonthConfig : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        /// <summary>
        /// Execute just delegates to Start with the application handle.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Core.uiApp is static, so this assignment is visible to every Core instance and must
            // precede c.Start().
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "EnergyFor1MonthConfig";
            c.transactionName = Ac.Mui.Localization.GetString("commandEnergyFor1MonthConfig");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Always true; the button stays enabled in every context.
            return true;
        }
    }
}
