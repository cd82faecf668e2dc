/*
 * Revit command for the SelectCalculationStandard action: it sets Core's static application
 * handle, names the action and localized transaction on a new Core object, starts it and returns
 * its Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cSelectCalculationStandard : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // Static field, so this value is shared with all Core instances.
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "SelectCalculationStandard";
            c.transactionName = Ac.Mui.Localization.GetString("commandSelectCalculationStandard");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns true for every state and selection, so Revit never disables it.
            return true;
        }
    }
}
