using Ac.AppApi.Models.Menu;
using Ac.Revit.Menu;
using Autodesk.Revit.UI;

namespace MelreRel.Revit.BuildingEnergy.Menu
{
    /// <summary>
    /// Builds the add-in's ribbon entry: one drop-down button holding the commands of the dockable
    /// menu, in the same order.
    /// </summary>
    public static class CreateMenu
    {
        /// <summary>Set by the add-in's start-up before Create is called.</summary>
        public static bool InitializedFromRevitStartUp = false;

        /// <summary>Only a call from the add-in's start-up creates the ribbon entry.</summary>
        public static void Create(UIControlledApplication application)
        {
            if (!InitializedFromRevitStartUp) return;

            string displayName = CurrentComponent.Component.DisplayName;
            RibbonPanel panel = application.CreateRibbonPanel(displayName);
            DropDownButton mainButton = new DropDownButton(panel, CurrentComponentId.Id, displayName);
            CurrentComponent.SetBitmapForMainButton(mainButton, false);

            DocableMenu menu = new DocableAppLauncher().CreateDocableAplicationMenus(null);
            foreach (DocableMenuGroup group in menu.MenuGroups)
            {
                foreach (DockableMenuItem item in group.MenuItems)
                {
                    mainButton.AddPushButton(item.Id, item.Text, item.AssemblyPath, item.ClassName, item.Icon);
                }
            }
        }
    }
}
