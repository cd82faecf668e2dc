/*
 * Builds the dockable menu description for the building energy commands and returns it through
 * IDocableMenuCreator. CreateDocableAplicationMenus sets the localisation language, then fills a
 * DocableMenu with groups in a fixed order: Configuration, then an Energy Calculation group only
 * when Core.ShowInternalMenues is true, then Analyse/Create Parameters, and finally Help. Every
 * item links a command class, named by its full type name, to the file of the executing assembly,
 * with a caption looked up by key. Deriving from MarshalByRefObject lets the launcher be called
 * through a proxy from another application domain.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ac.AppApi.Models.Menu;
using Ac.AppApi.Controllers.Interfaces;

namespace MelreRel.Revit.BuildingEnergy.Menu
{
    /// <summary>
    /// Serializable is combined with MarshalByRefObject, so calls from another AppDomain reach this
    /// instance through a proxy rather than a copy.
    /// </summary>
    [Serializable]
    public class DocableAppLauncher : MarshalByRefObject, IDocableMenuCreator
    {
        /// <summary>
        /// Builds a new menu on every call and caches nothing, so the set of groups follows
        /// ShowInternalMenues at call time and the captions follow the language set at the start of
        /// the method.
        /// </summary>
        public DocableMenu CreateDocableAplicationMenus(UIApplication uiApp)
        {
            // This is set first so that every GetString call below resolves its caption in the
            // language GetDesiredLanguage returns for the "en" argument.
            Ac.Mui.Localization.Language = MelreRel.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage("en");

            // One path is shared by all items: the file of the assembly running this code, paired
            // with each command's type name.
            String sApplicationLocation = Assembly.GetExecutingAssembly().Location;

            // Groups are added to cMenu in the order their Add calls run, and that order fixes the
            // group sequence.
            DocableMenu cMenu = new DocableMenu();

            DocableMenuGroup cConfig = new DocableMenuGroup();
            // Group captions pass an English text after the key, while the item captions below
            // pass only the key.
            cConfig.Definition.Text = Ac.Mui.Localization.GetString("labelConfiguration", "Configuration");

            // Each item takes the command's full type name twice, as its first and fourth
            // arguments, along with a localised caption, the assembly path and an image argument,
            // which is null here.
            DockableMenuItem cSelectStandard = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cSelectCalculationStandard).FullName, Ac.Mui.Localization.GetString("commandSelectCalculationStandard"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cSelectCalculationStandard).FullName, null);
            DockableMenuItem cSharedParameters = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cCreateSharedParameters).FullName, Ac.Mui.Localization.GetString("commandCreateSharedParameters"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cCreateSharedParameters).FullName, null);
            DockableMenuItem cProjectData = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cProjectData).FullName, Ac.Mui.Localization.GetString("commandProjectData"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cProjectData).FullName, null);
            DockableMenuItem cModifyEnergyParameters = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cModifyElements).FullName, Ac.Mui.Localization.GetString("commandModifyEnergyParameters"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cModifyElements).FullName, null);
            DockableMenuItem cPowerCalculationConfig = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculationConfig).FullName, Ac.Mui.Localization.GetString("commandPowerCalculationConfig"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculationConfig).FullName, null);
            DockableMenuItem cPowerCalculation = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculation).FullName, Ac.Mui.Localization.GetString("commandPowerCalculation"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculation).FullName, null);
            DockableMenuItem cPowerCalculationCoolConfig = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculationCoolConfig).FullName, Ac.Mui.Localization.GetString("commandPowerCalculationCoolConfig"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculationCoolConfig).FullName, null);
            DockableMenuItem cPowerCalculationCool = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculationCool).FullName, Ac.Mui.Localization.GetString("commandPowerCalculationCool"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cPowerCalculationCool).FullName, null);

            // The Configuration group ends up with eight items, kept in the sequence they are
            // appended here.
            cConfig.MenuItems.Add(cSelectStandard);
            cConfig.MenuItems.Add(cSharedParameters);
            cConfig.MenuItems.Add(cProjectData);
            cConfig.MenuItems.Add(cModifyEnergyParameters);
            cConfig.MenuItems.Add(cPowerCalculationConfig);
            cConfig.MenuItems.Add(cPowerCalculation);
            cConfig.MenuItems.Add(cPowerCalculationCoolConfig);
            cConfig.MenuItems.Add(cPowerCalculationCool);

            // Configuration is always the first group.
            cMenu.MenuGroups.Add(cConfig);

            // With the flag false the menu has three groups; with it true the Energy Calculation
            // group is inserted second, giving four.
            if (MelreRel.Revit.BuildingEnergy.Core.Core.ShowInternalMenues)
            {
                DocableMenuGroup cCalculation = new DocableMenuGroup();
                cCalculation.Definition.Text = Ac.Mui.Localization.GetString("labelEnergyCalculation", "Energy Calculation");

                // These are three config and run pairs, for one month, twelve months and a season,
                // and each config item is added just before its run item.
                DockableMenuItem cEnergyConfig1Month = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor1MonthConfig).FullName, Ac.Mui.Localization.GetString("commandEnergyFor1MonthConfig"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor1MonthConfig).FullName, null);
                DockableMenuItem cEnergy1Month = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor1Month).FullName, Ac.Mui.Localization.GetString("commandEnergyFor1Month"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor1Month).FullName, null);
                DockableMenuItem cEnergyConfigAnual = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor12MonthsConfig).FullName, Ac.Mui.Localization.GetString("commandEnergyFor12MonthsConfig"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor12MonthsConfig).FullName, null);
                DockableMenuItem cEnergyAnual = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor12Months).FullName, Ac.Mui.Localization.GetString("commandEnergyFor12Months"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyFor12Months).FullName, null);

                DockableMenuItem cEnergyConfigEst = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyForSeasonConfig).FullName, Ac.Mui.Localization.GetString("commandEnergyForSeasonConfig"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyForSeasonConfig).FullName, null);
                DockableMenuItem cEnergyEst = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyForSeason).FullName, Ac.Mui.Localization.GetString("commandEnergyForSeason"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEnergyForSeason).FullName, null);

                cCalculation.MenuItems.Add(cEnergyConfig1Month);
                cCalculation.MenuItems.Add(cEnergy1Month);
                cCalculation.MenuItems.Add(cEnergyConfigAnual);
                cCalculation.MenuItems.Add(cEnergyAnual);
                cCalculation.MenuItems.Add(cEnergyConfigEst);
                cCalculation.MenuItems.Add(cEnergyEst);
                cMenu.MenuGroups.Add(cCalculation);
            }

            // This group is added after the optional group, so it is second or third depending on
            // the flag.
            DocableMenuGroup cAnalisyCreationMenu = new DocableMenuGroup();
            cAnalisyCreationMenu.Definition.Text = Ac.Mui.Localization.GetString("labelAnalyzeCreateParameters", "Analyse/Create Parameters");

            DockableMenuItem cAnalyze = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cAnalyseParameters).FullName, Ac.Mui.Localization.GetString("commandAnalyseParameters"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cAnalyseParameters).FullName, null);
            DockableMenuItem cAnalyseSpace = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cAnalyseSpaceParameters).FullName, Ac.Mui.Localization.GetString("commandAnalyseSpaceParameters"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cAnalyseSpaceParameters).FullName, null);
            DockableMenuItem cCreate = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cCreateParameters).FullName, Ac.Mui.Localization.GetString("commandCreateParameters"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cCreateParameters).FullName, null);

            cAnalisyCreationMenu.MenuItems.Add(cAnalyze);
            cAnalisyCreationMenu.MenuItems.Add(cAnalyseSpace);
            cAnalisyCreationMenu.MenuItems.Add(cCreate);

            cMenu.MenuGroups.Add(cAnalisyCreationMenu);

            // Only these two items carry an icon, taken from the project resources; every other
            // item passes null.
            DockableMenuItem cHelp = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cEHelp).FullName, Ac.Mui.Localization.GetString("commandHelp"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cEHelp).FullName, Properties.Resources.icon_16x16_Help);
            DockableMenuItem cAbout = new DockableMenuItem(typeof(MelreRel.Revit.BuildingEnergy.Commands.cAbout).FullName, Ac.Mui.Localization.GetString("commandAbout"), sApplicationLocation, typeof(MelreRel.Revit.BuildingEnergy.Commands.cAbout).FullName, Properties.Resources.icon_16x16_about1);

            DocableMenuGroup cHelpMenus = new DocableMenuGroup();
            cHelpMenus.Definition.Text = Ac.Mui.Localization.GetString("labelHelp", "Help");

            cHelpMenus.MenuItems.Add(cHelp);
            cHelpMenus.MenuItems.Add(cAbout);

            cMenu.MenuGroups.Add(cHelpMenus);

            // The caller gets the only reference to the new menu, since the method stores nothing
            // in fields.
            return cMenu;
        }
    }
}
