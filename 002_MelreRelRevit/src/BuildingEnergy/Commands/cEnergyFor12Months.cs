/*
 * Revit command that sets up a Core object for the EnergyFor12Months action with a localized
 * transaction name, starts it, and passes back its Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cEnergyFor12Months : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Assigned on the class, not the instance: every Core shares this UIApplication, so it
            // has to be set before c.Start().
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "EnergyFor12Months";
            c.transactionName = Ac.Mui.Localization.GetString("commandEnergyFor12Months");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // No document or selection check; the command is always available.
            return true;
        }
    }
}
