/*
 * Revit command that gives an update download address to HttpLinkLauncher.OpenLink and reports
 * Succeeded without checking the outcome.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class commandUpdate : IExternalCommand, Ac.AppApi.Controllers.Interfaces.ISmartRevitAppWithResult
    {
        /// <summary>
        /// Public, static and writable: changing it alters the fallback GetUpdateURL returns for
        /// every caller.
        /// </summary>
        public static string UpdateUrl = "http://www.downloads.example/Building-Energy-download-page-001/";
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }
        public Result Start(UIApplication UiApp)
        {
            // No Core object or transaction is used.
            Ac.Gui.Controls.HttpLinkLauncher.OpenLink(GetUpdateURL());
            return Result.Succeeded;
        }
        public static string GetUpdateURL()
        {
            // Any non-null UpdateUrl component parameter is returned as is; only null falls back
            // to the static field.
            if (CurrentComponent.Component.Parameters.GetValue("UpdateUrl") != null)
            {
                return CurrentComponent.Component.Parameters.GetValue("UpdateUrl");

            }
            else
            {
                return UpdateUrl;
            }
        }
    }
}
