using Ac.AppApi.Models.Menu;
using Autodesk.Revit.UI;

namespace Ac.AppApi.Controllers.Interfaces
{
    /// <summary>
    /// Builds an add-in's menu for the dockable launcher.
    /// </summary>
    public interface IDocableMenuCreator
    {
        /// <summary>
        /// A new menu: groups of items, each naming the command class to run.
        /// </summary>
        DocableMenu CreateDocableAplicationMenus(UIApplication uiApp);
    }
}
