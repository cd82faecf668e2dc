/*
 * Revit command that passes a help address to HttpLinkLauncher.OpenLink and always reports
 * Succeeded; no Core object or transaction is involved.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class cEHelp : IExternalCommand, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }
        public Result Start(UIApplication UiApp)
        {
            Ac.Gui.Controls.HttpLinkLauncher.OpenLink(GetHelpURL());
            return Result.Succeeded;
        }
        /// <summary>
        /// Static, so callers can get the address without an instance of the command.
        /// </summary>
        public static string GetHelpURL()
        {
            // The EHelpUrl parameter is looked up twice; any non-null value is returned as is, and
            // only a null result falls back to the built-in address below.
            if (CurrentComponent.Component.Parameters.GetValue("EHelpUrl") != null)
            {
                return CurrentComponent.Component.Parameters.GetValue("EHelpUrl");

            }
            else
            {
                return "http://www.vendor.example/products/bim-solutions/building-energy/e-help";
            }
        }
    }
}
