/*
 * Revit command for the ModifyElements1 action, run through a freshly built Core object whose
 * Result is returned.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cModifyElements1 : IExternalCommand, IExternalCommandAvailability, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            MelreRel.Revit.BuildingEnergy.Core.Core c = new MelreRel.Revit.BuildingEnergy.Core.Core();
            // uiApp is static and shared by all Core objects; it is set before Start so this
            // command's application is the one in place.
            MelreRel.Revit.BuildingEnergy.Core.Core.uiApp = UiApp;
            c.action = "ModifyElements1";
            c.transactionName = Ac.Mui.Localization.GetString("commandModifyElements");
            c.Start();
            return c.Result;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // True for any selection, so the command is never greyed out.
            return true;
        }
    }
}
