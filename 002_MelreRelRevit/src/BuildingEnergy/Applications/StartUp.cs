/*
 * Revit external application that, on startup, resets the culture and stops with Failed if the
 * package and software check fails. On success it hands the licence check to MelreRel.Licensing,
 * sets the localisation language and builds the add-in menu. Shutdown does no work.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using Autodesk.Revit.DB;

namespace MelreRel.Revit.BuildingEnergy.Applications
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class StartUp : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            //Borra variables de idioma
            Ac.Mui.Utils.Culture.ResetCurrentCultureToOriginal();

            // Returning Failed here skips the licence wiring, the language setup and the menu
            // creation.
            if (CheckCurrentPackageAndSoftware.Check() == false) { return Result.Failed; }

            // The commands' licence check asks the licence manager for this product.
            MelreRel.Licensing.Licenses.BuildingEnergyLicenceCheck = CurrentPackage.CheckLicence;

            //Inicialización de strings de multiidioma
            Ac.Mui.Localization.Language = MelreRel.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage("en");

            // This is set before Create runs, so the flag is already true while the menu is built.
            MelreRel.Revit.BuildingEnergy.Menu.CreateMenu.InitializedFromRevitStartUp = true;

            MelreRel.Revit.BuildingEnergy.Menu.CreateMenu.Create(application);

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // Nothing is released on shutdown, and the method always reports success.
            return Result.Succeeded;
        }
    }
}
