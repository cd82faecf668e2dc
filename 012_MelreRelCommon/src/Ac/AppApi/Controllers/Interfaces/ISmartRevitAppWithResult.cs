using Autodesk.Revit.UI;

namespace Ac.AppApi.Controllers.Interfaces
{
    /// <summary>
    /// A command a host can run with the application alone, without the command data Revit passes
    /// to IExternalCommand.Execute.
    /// </summary>
    public interface ISmartRevitAppWithResult
    {
        /// <summary>
        /// Runs the command on the application's active document.
        /// </summary>
        Result Start(UIApplication UiApp);
    }
}
