/*
 * Adds energy actions to an element browser's grid context menu and supplies its default parameter
 * file, selected parameters and filter. InitController must run first, storing the browser,
 * application and document and inserting two menu items. cmGrid_Opening then shows or hides them
 * from the selection's energy category and selected column. The Psi item runs a Psi value
 * selection and closes the form for an update if that reports a change. The ground floor item
 * closes the form so that SetFloorParameters can run its dialog. Default files come from the BE
 * folder under LibraryLocation unless DefaultConfiguration supplies them.
 */
using ACEFORM = MelreRel.ElementUtils;
using MelreRel.ElementExtentions;
using MelreRel.Global;
using MelreRel.Licensing;
using MelreRel.Revit.BuildingEnergy.Controllers;
using MelreRel.Revit.BuildingEnergy.Normatives;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using MelreRel.Revit.Extentions.Common.Interfaces;
using MelreRel.Revit.Extentions.Energy;
using MelreRel.Revit.Extentions.Energy.PsiValues;
using MelreRel.Revit.Extentions.Licencing;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MelreRel.Revit.Extentions.Utilities;
using Document = Autodesk.Revit.DB.Document;
using Group = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.Group;
using ElementFilter = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter;
using MelreRel.Revit.BuildingEnergy.Common;
using System.IO;
using MelreRel.Utilities;
using MelreRel.Utilities.AppDomainUtils;
using System.Xml.Serialization;
using MelreRel.Utilities.Extensions;

namespace MelreRel.Revit.BuildingEnergy.Controllers
{
  public class ModifyEnergyParametersController : ElementInfoControlerModify2, IModifyElementsController2
  {
    /// <summary>
    /// Set by InitController; every handler and SetFloorParameters read it, so they must run after
    /// InitController.
    /// </summary>
    private ElementBrowserModify2 _elementBrowser;
    private UIApplication _uiApp;
    private Document _document;
    private ToolStripMenuItem miSelectPsi;

    /// <summary>
    /// Subfolder of LibraryLocation holding the default selected-parameters and grouping files that
    /// the two SetDefault methods copy.
    /// </summary>
    private string beFolder = "BE";
    private ToolStripMenuItem miDefineGroundFloorParameters;

    

    public void InitController(ref ElementBrowserModify2 elementBrowser)
    {
      _elementBrowser = elementBrowser;
      _uiApp = _elementBrowser.uiApp;
      _document = _elementBrowser.uiApp.ActiveUIDocument.Document;

      ContextMenuStrip extcMenu = elementBrowser.bidBrowser.GridContextMenu;
      elementBrowser.bidBrowser.btGeneric1.Visible = false;

      // Both new items are inserted at this same index just after the first separator, so the
      // ground floor item, inserted second, ends up above the Psi item.
      int index = extcMenu.Items.GetFirstMenuSeparatorIndex() + 1;

      miSelectPsi = new ToolStripMenuItem();
      miSelectPsi.Name = "miSelectPsi";
      miSelectPsi.Text = Ac.Mui.Localization.GetString("menuItemSelectPsi");
      miSelectPsi.Click += miSelectPsi_Click;
      extcMenu.Items.Insert(index, miSelectPsi);

      miDefineGroundFloorParameters = new ToolStripMenuItem();
      miDefineGroundFloorParameters.Name = "miDefineGroundFloorParameters";
      miDefineGroundFloorParameters.Text =Ac.Mui.Localization.GetString("menuItemDefineGroundFloorParameters");
      miDefineGroundFloorParameters.Click += miDefineGroundFloorParameters_Click;
      extcMenu.Items.Insert(index, miDefineGroundFloorParameters);

      // The items' visibility is decided each time the grid menu opens, not here.
      elementBrowser.bidBrowser.cmGrid.Opening += cmGrid_Opening;

      // Parameter data is initialised for every category the browser holds, not only the selected
      // one.
      elementBrowser.bidBrowser.ParameterData = ParameterDataManager.Init(_uiApp, elementBrowser.GetAllElementsCategories());
    }

    private static BuiltInCategory GetEnergyCategoryId(Element element)
    {
      if (element is Wall)
      {
        // Only curtain walls in the Walls category are mapped to Windows, so they are treated like
        // windows; every other element keeps its own category.
        if (element.Category.Id.IntOrLong() == (long)BuiltInCategory.OST_Walls &&
           ((Wall)element).WallType.Kind == WallKind.Curtain)
        {
          return BuiltInCategory.OST_Windows;
        }
        else
        {
          return (BuiltInCategory)element.Category.Id.IntOrLong();
        }
      }

      return (BuiltInCategory)element.Category.Id.IntOrLong();
    }

    /// <summary>
    /// Se determină dacă există o singură categorie sau nu se poate determina o singură categorie.
    /// Se face verificarea ținând cont și de pereții existenți între spații.
    /// </summary>
    /// <param name="els"></param>
    /// <returns></returns>
    private long GetCategoryId(List<Element> els)
    {
      // Gives the one energy category shared by all elements, or -1 when they map to several or
      // the list is empty. Example: a basic wall and a curtain wall map to OST_Walls and
      // OST_Windows, two distinct values, so -1; two curtain walls give OST_Windows.
      long categoryId = 0;

      //se selectează categoriile din elementele din listă și se ea o listă distinctă, singulară
      var energyCategories = els.Select(el=> new { Element = el, CategoryId = GetEnergyCategoryId(el) }).
        Select(c=> c.CategoryId).
        Distinct();

      if (energyCategories.Count() == 1)
      {
        categoryId = ((long)energyCategories.Single());
      }
      else
      {
        categoryId = -1;
      }

      return categoryId;
    }

    private void cmGrid_Opening(object sender, EventArgs e)
    {
      try
      {
        List<Element> els = _elementBrowser.GetSelectedElements();
        long energyCategoryId = GetCategoryId(els);

        List<DataGridViewColumn> columns = _elementBrowser.GetSelectedColumns();

        // Both items are hidden and disabled first, so each opening starts from the same state
        // before the rules below show them.
        miSelectPsi.Visible = false;
        miSelectPsi.Enabled = false;  

        miDefineGroundFloorParameters.Visible = false;
        miDefineGroundFloorParameters.Enabled = false;

        if (energyCategoryId == (long)BuiltInCategory.OST_Windows || 
            energyCategoryId == (long)BuiltInCategory.OST_Doors ||
            energyCategoryId == (long)BuiltInCategory.OST_Walls)
        {
          // For windows, doors and walls the Psi item is shown, but it is enabled only when
          // exactly one column is selected and it is a Psi column.
          miSelectPsi.Visible = true;

          if (columns.Count() == 1)
          {
            var column = columns.Single();

            //generala
            if (column.Name == EnergyParametersConstantsBE.Psi_ParameterName ||
                column.Name == EnergyParametersConstantsBE.Psi_s_ParameterName ||
                column.Name == EnergyParametersConstantsBE.Psi_c_ParameterName)
            {

              miSelectPsi.Enabled = true;
            }

            //doar la pereți
            if (energyCategoryId == (long)BuiltInCategory.OST_Walls &&
                (column.Name == EnergyParametersConstantsBE.Psi_b_ParameterName || column.Name == EnergyParametersConstantsBE.Psi_gf_ParameterName))
            {

              miSelectPsi.Enabled = true;
            }
          }
        }


        // Floors and structural foundations show and enable the ground floor item whatever columns
        // are selected.
        if (energyCategoryId == (long)BuiltInCategory.OST_Floors ||
            energyCategoryId == (long)BuiltInCategory.OST_StructuralFoundation)
        {
          miDefineGroundFloorParameters.Visible = true;
          miDefineGroundFloorParameters.Enabled = true;
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// This only closes the browser with the DataSelected exit code, on which Core runs
    /// SetFloorParameters and reloads the browser. Nothing is changed here.
    /// </summary>
    private void miDefineGroundFloorParameters_Click(object sender, EventArgs e)
    {
      // No elements are passed, so the selection is left as it is when the form closes.
      Close4Refresh(null, FormExitCodes.DataSelected);
    }
    /// <summary>
    /// Collects the user-controlled parameters from the library's energy groups, shows the ground
    /// floor dialog until it returns something other than Retry, then reselects the elements
    /// selected on entry; if the library groups cannot be loaded it returns before any dialog.
    /// </summary>
    public void SetFloorParameters()
    {
      NormativesManager normativesManager = new NormativesManager(_document, LibraryLocation);
      List<Element> els = _elementBrowser.GetSelectedElements();

      List<TextWithFilter> energyGroups = TextWithFilter.Init(LibraryLocation);
      if (energyGroups == null) return;

      List<EnergyParameter> allUnknownParameters = new List<EnergyParameter>();
      GetUnknownParameters(energyGroups, allUnknownParameters, normativesManager, 256);

      FormGroundFloorParameters formParam = new FormGroundFloorParameters(allUnknownParameters, normativesManager, _uiApp, els);

      DialogResult dr = DialogResult.Cancel;
      do
      {
        dr = formParam.ShowDialog();

        // Retry means the dialog wants an element picked in the model for its PickedParam; the
        // dialog is shown again after the pick.
        if (dr == DialogResult.Retry)
        {
          Element pickedElement = null;
          bool isOk = false;

          // Repeats until one picked element matches the PickInfo filter of the picked parameter;
          // a non-matching pick warns and asks again, while picking none or several ends the loop
          // with no element set.
          while (!isOk)
          {

            ACEFORM.SelectionUtils.ClearSelection(_uiApp.ActiveUIDocument);
            ACEFORM.SelectionUtils.PickOne(_uiApp.ActiveUIDocument);
            List<Element> selectionElements = ACEFORM.SelectionUtils.GetSelectionElements(_uiApp.ActiveUIDocument);

            if (selectionElements != null && selectionElements.Count == 1)
            {
              var pickedEl = selectionElements[0];

              if (ElementFilterInfo.MatchElement(new ElementInfoCS(pickedEl, true), formParam.PickedParam.PickInfo.ElementFilter))
              {
                isOk = true;
                pickedElement = pickedEl;
              }
              else
              {
                MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("message013"), MessageBoxIcon.Warning);
                pickedEl = null;
              }
            }
            else
            {
              isOk = true;
            }
          }

          if (pickedElement != null)
          {
            formParam.SetPickedElement(pickedElement);
          }
        }
      }
      while (dr == DialogResult.Retry);

      // Restores the original selection, which the picking cleared.
      ACEFORM.SelectionUtils.SelectElements(_uiApp.ActiveUIDocument, els, true);
    }

    /// <summary>
    /// Adds the user-controlled parameters of groups with ids 6 to 10 to allUnknownParameters,
    /// skipping any Name already in the list. Example: if two of those groups both list a parameter
    /// A, only the first met is added.
    /// </summary>
    private void GetUnknownParameters(List<TextWithFilter> energyGroups, IList<EnergyParameter> allUnknownParameters, NormativesManager normativeManager, int groupFlag)
    {
      int[] catIds = new int[] {6,7,8,9,10 };

      foreach (var g in TextWithFilter.GetElementEnergyCalculationGroups(energyGroups, groupFlag).
        Where(g => catIds.Contains(g.Id)))
      {
        foreach (EnergyParameter localParam in g.UserControledParameters)
        {
          if(!allUnknownParameters.Any(p => p.Name == localParam.Name))
            allUnknownParameters.Add(localParam);
        }
      }
    }






    private void miSelectPsi_Click(object sender, EventArgs e)
    {
      // These elements are the ones reselected when the form is refreshed.
      List<ElementInfoCS> els_p = _elementBrowser.GetSelectedElementInfoCSList();
      List<Element> els = new List<Element>();

      foreach (var el_p in els_p)
      {
        els.Add(el_p.Element);
      }

      long energyCategoryId = GetCategoryId(els);

      List<DataGridViewColumn> columns = _elementBrowser.GetSelectedColumns();

      // The single selected column's name is passed to SelectPsiValue, so any other column count
      // does nothing.
      if (columns.Count != 1) return;

      // True leads to a refresh with RequireUpdate; false leaves the form open.
      if (SelectPsiValue.Run(els, _document, LibraryLocation, energyCategoryId, columns[0].Name))
      {
        Close4Refresh(els, FormExitCodes.RequireUpdate);
      }
    }

    /// <summary>
    /// Does nothing unless the browser is hosted in a FormModifyElements2 form. The document is
    /// regenerated before the elements are reselected and the form is closed with the given exit
    /// code.
    /// </summary>
    private void Close4Refresh(List<Element> elements, FormExitCodes exitCode)
    {
      FormModifyElements2 form = _elementBrowser.FindForm() as FormModifyElements2;

      if (form != null)
      {
        ACEFORM.DocumentRefreshUtils.RegenerateDocument(_document);

        if (elements != null) ACEFORM.SelectionUtils.SelectElements(_uiApp.ActiveUIDocument, elements, true);

        // When present, the multi-configuration controller is marked as not loaded before the form
        // closes.
        if (form.FormMultiConfigurationController != null)
        {
          form.FormMultiConfigurationController.IsLoaded = false;
        }

        form.ExitCode = exitCode;
        form.Close();
      }
    }

    #region IModifyElementsController2 Members
    /// <summary>
    /// Alegerea unei categorii pentru ferestrea care generează fereastra unde se vor definii parametrii categoriei
    /// </summary>
    /// <param name="categories"></param>
    /// <param name="elements"></param>
    /// <param name="selectedCategoriesName"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public override string GetCategorySelectedParameterXmlFile(HashSet<ElementId> categories, List<Element> elements, ref string selectedCategoriesName, ref string message, UIApplication uiApp = null, HashSet<long> categoryIds = null)
    {
      // With no category given, a single-select category dialog limited to categoryIds is shown.
      // Cancel returns null with message unchanged. A confirmed choice of exactly one category
      // adds its id to the caller's set and returns its file name; for example, Walls gives
      // be_Walls.xml.
      if (categories.Count == 0)// nu a fost selectată nici o categorie, se afișează formularul de selecție categorie
      {
        ModifyElementsCategories modifyCategoryCommand = new ModifyElementsCategories(new DocumentContainer(uiApp, false, true))
        {
          MultiSelect = false,
          CategoryIds = categoryIds
        };

        bool canContinue = modifyCategoryCommand.PromptSelectCategory();
        var selectedCategories = modifyCategoryCommand.SelectedCategories;

        if (canContinue)
        {
          // A confirmed choice of any other count falls through to the only-one-category message.
          if (selectedCategories.Count == 1)
          {
            foreach (var selectedCategory in selectedCategories)
            {
              categories.Add(selectedCategory.Id);

              string fileName = "be_" + selectedCategory.Name + ".xml";
              selectedCategoriesName = selectedCategory.Name;
              return fileName;
            }
          }
        }
        else
          return null;
      }
      else if (categories.Count == 1)
      {
        // The name comes from the first element; an empty element list falls through to the
        // message, as do two or more categories.
        foreach (var element in elements)
        {
          string fileName = "be_" + element.Category.Name + ".xml";
          selectedCategoriesName = element.Category.Name;
          return fileName;
        }
      }

      message = Ac.Mui.Localization.GetString("messagePleaseSelectOnlyOneCartegory");
      return null;
    }

    /// <summary>
    /// parametri default
    /// </summary>
    /// <param name="groupingSelectedParameters"></param>
    /// <param name="elementFilter"></param>
    public override void SetDefaultSelectedParameters(Group groupingSelectedParameters, ref ElementFilter elementFilter)
    {
      // When DefaultConfiguration is set it supplies the defaults, and no file is copied or read.
      if (DefaultConfiguration != null)
      {
        DefaultConfiguration.SetDefaultSelectedParameters(groupingSelectedParameters, ref elementFilter);
        return;
      }

      string defaultSelectedParametersPath = Path.Combine(Path.Combine(LibraryLocation, beFolder), selectedParametersFileName);
      string currentSelectedParametersPath = ApplicationData.GetFilePath(selectedParametersFileName);
      // The default file under LibraryLocation\BE is copied into application data, replacing the
      // copy of an earlier request.
      File.Copy(defaultSelectedParametersPath, currentSelectedParametersPath, true);

      System.Threading.Thread.Sleep(400);

      // The copy is read back by file name from application data; a null result adds no fields.
      List<ParameterInfo> deserialized = (List<ParameterInfo>)ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), selectedParametersFileName);
      if (deserialized != null)
      {
        foreach (var parameter in deserialized)
        {
          // Each stored parameter becomes a field placed only in the given grouping, appended
          // after the filter's existing fields.
          Field field = new Field();
          field.Name = parameter.Name;
          field.mlCode = parameter.mlCode;
          field.GroupCollection = new List<string>();
          field.GroupCollection.Add(groupingSelectedParameters.Name);
          elementFilter.Fields.Add(field);
        }
      }
    }

    /// <summary>
    /// filtrul default
    /// </summary>
    /// <param name="filter"></param>
    /// <param name="filterSelected"></param>
    public override void SetDefaultFilterSelected(ElementFilter filter, ref ElementFilterSelected filterSelected)
    {
      // DefaultConfiguration takes precedence here too; otherwise the grouping file from the BE
      // folder overwrites the application data copy.
      if (DefaultConfiguration != null)
      {
        DefaultConfiguration.SetDefaultFilterSelected(filter, ref filterSelected);
        return;
      }

      string defaultSelectedFilterPath = Path.Combine(Path.Combine(LibraryLocation, beFolder), groupingFileName);
      string currentSelectedFilterPath = ApplicationData.GetFilePath(groupingFileName);
      File.Copy(defaultSelectedFilterPath, currentSelectedFilterPath, true);

      System.Threading.Thread.Sleep(400);

      // filterSelected is replaced by the filter's deserialized selection, not merged with it.
      filterSelected = filter.DeserializeSelected();
    }
    #endregion
  }
}
