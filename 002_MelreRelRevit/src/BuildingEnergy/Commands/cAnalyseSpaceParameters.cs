/*
 * Runs Core with the AnalyseSpaceParameters action. Start creates a Core, sets the shared static
 * UI application, the action and a localized transaction name, then returns the Result that Core
 * holds after Start.
 */
using MelreRel.Revit.BuildingEnergy.Core;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac.AppApi.Controllers.Interfaces;
using Ac.Mui;

namespace MelreRel.Revit.BuildingEnergy.Commands
{
  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  public class cAnalyseSpaceParameters : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
  {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      return this.Start(commandData.Application);
    }

    public Result Start(UIApplication UiApp)
    {
      Core.Core beApp = new Core.Core();
      Core.Core.uiApp = UiApp;
      beApp.action = "AnalyseSpaceParameters";
      beApp.transactionName = Localization.GetString("commandAnalyseSpaceParameters");    
      beApp.Start();
      return beApp.Result;
    }

    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      // Returning true keeps the command enabled whatever categories are selected.
      return true;
    }
  }
}
