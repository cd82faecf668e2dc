/*
 * Revit command that hands the ModifyElements action to a new Core object and returns its Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cModifyElements : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Only the application handle reaches Start.
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Static field shared by all Core instances; it must be set before Start.
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "ModifyElements";
            // The resource key here is commandModifyEnergyParameters, not commandModifyElements,
            // which is the key cModifyElements1 uses.
            c.transactionName = Ac.Mui.Localization.GetString("commandModifyEnergyParameters");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Always available, regardless of selection.
            return true;
        }
    }
}
