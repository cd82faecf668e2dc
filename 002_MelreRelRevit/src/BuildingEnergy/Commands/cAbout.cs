/*
 * Shows the plugin's about information when run as a Revit external command. Execute only forwards
 * to Start. Start first configures the app domain with the language, the product and sub-product
 * resources and the help URL. It then resets the current culture and sets the interface language.
 * Last, it passes the installed and current package and the component id to the about display.
 */
using MelreRel.Revit.BuildingEnergy.Core;
using MelreRel.Revit.BuildingEnergy.Properties;
using MelreRel.Revit.Extentions.Licencing;
using MelreRel.Utilities.AppDomainUtils;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac.AppApi.Controllers.Interfaces;
using Ac.Mui;
using static Ac.Mui.Utils;
using Ac.Products.Licence;
using System.Windows.Forms;
using BE = MelreRel.Revit.BuildingEnergy;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
  /// <summary>
  /// Show about information about the plugin.
  /// </summary>
  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  public class cAbout : IExternalCommand, ISmartRevitAppWithResult
  {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      return this.Start(commandData.Application);
    }

    public Result Start(UIApplication UiApp)
    {
      // The app domain is configured with the language as it stands on entry; the language is set
      // again from the app domain's desired language afterwards, with "en" passed in.
      ConfigAppDomain.InitAppDomain(Localization.Language,
        BE.Properties.Resources.ApplicationData_ProductF21,
        BE.Properties.Resources.ApplicationData_SubProductF21,
        cEHelp.GetHelpURL());

      //culture current în original
      Utils.Culture.ResetCurrentCultureToOriginal();
      //limba pe modul desktop
      Localization.Language = ConfigAppDomain.GetDesiredLanguage("en");

      string finalText = "";
      // An empty extra text is passed, and whether the licence button is shown comes from
      // LicencingManager.
      Manager.ShowAboutInfo(CurrentPackage.InstalledPackage, CurrentPackage.Package,
                              CurrentComponentId.Id, finalText, LicencingManager.ShowLicButton);
      return Result.Succeeded;
    }
  } // class
} // namespace
