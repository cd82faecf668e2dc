/*
 * Drives a grouped element browser over energy-analysis spaces. Init turns each space that has a
 * spatial element into a table row, and InitElementBrowserData builds the browser table from such
 * data, initializes the grid and creates its element manager once. InitController must run first,
 * since it stores the browser, application and document that the handlers use. Tree nodes are
 * filled lazily: after Form_Shown marks the form loaded, each expansion lets DetailModel add
 * detail under leaf children that map to a single row. Two click handlers work on the single
 * selected column, treating its name as a formula parameter: one runs the stored formulas on the
 * selected elements, and the other edits the formula's normative values in a dialog and writes
 * them back to each selected element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.FormulaCalculator;
using MelreRel.Revit.BuildingEnergy.Analysis.Forms;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.Revit.Extentions.Common.Interfaces;

namespace MelreRel.Revit
{
    namespace BuildingEnergy
    {
        namespace Analysis
        {
            namespace Controllers
            {
                /// <summary>
                /// Builds on the base compact controller, which every constructor here feeds with
                /// the parameter and grouping file names; the members below add energy-specific
                /// table filling, lazy tree detail and formula handling.
                /// </summary>
                public class AnalyticalSpacesController : MelreRel.Revit.Extentions.Common.Controls.ElementInfoControler4SelectedParametersCompact, MelreRel.Revit.Extentions.Common.Interfaces.IFormModifyElementsGroupingByParametersControllerCompact
                {
                    #region Declarations

                    /// <summary>
                    /// Supplies the detail nodes added in SetNodes. Nothing in this class assigns
                    /// it, so the caller must set it before tree nodes expand; otherwise the calls
                    /// throw inside SetNodes' catch and the nodes stay empty.
                    /// </summary>
                    public acEnergyAnalysisDetailModel DetailModel;
                    /// <summary>
                    /// Set together by InitController from the browser; the click and tree handlers
                    /// read these fields, so InitController must run before any of them.
                    /// </summary>
                    Autodesk.Revit.UI.UIApplication _uiApp;
                    Document _document;
                    ElementBrowserCompact _elementBrowser;
                    /// <summary>
                    /// Formula text of the item being edited, set just before the normatives dialog
                    /// opens so Normatyve_FormShowData can show it under the grid.
                    /// </summary>
                    string _currentFormula = null;
                    /// <summary>
                    /// Carries a comma-parsed number from Normatyve_CellValidating to
                    /// Normatyve_CellValidated, which writes it into the cell and clears it; null
                    /// means the grid keeps its own parsed value.
                    /// </summary>
                    double? _changedValue;
                    /// <summary>
                    /// Formula file resolved through the assembly and document by both the
                    /// calculate and normatives handlers.
                    /// </summary>
                    const string FormulasFileName = "SpatialElementEnergyFormulas.xml";
                    /// <summary>
                    /// Column of the normatives table that holds the NormativeDataItem object
                    /// itself, so each grid row can be mapped back to its item after editing.
                    /// </summary>
                    const string NormativeDataItem_ColumnName = "NormativeDataItem";

                    #endregion

                    #region Constructor

                    /// <summary>
                    /// Forwards a ready list of element infos to the base controller, together with
                    /// the file names and the default parameter and grouping lists.
                    /// </summary>
                    public AnalyticalSpacesController(
                        string ParametersFileName,
                        string GroupingsFileName,
                        BuiltInParameter[] defaultParameters,
                        BuiltInParameter[] defaultGrouping,
                        List<MelreRel.ElementExtentions.ElementInfoCS> allElements
                        ) : base(
                        ParametersFileName,
                        GroupingsFileName,
                        defaultParameters,
                        defaultGrouping,
                        allElements)
                    { }

                    /// <summary>
                    /// Same as the overload above, but takes the rows as a DataTable, with
                    /// elementColumnName naming the column that holds each element.
                    /// </summary>
                    public AnalyticalSpacesController(
                        string ParametersFileName,
                        string GroupingsFileName,
                        BuiltInParameter[] defaultParameters,
                        BuiltInParameter[] defaultGrouping,
                        DataTable dataTable,
                        string elementColumnName) : base(
                        ParametersFileName,
                        GroupingsFileName,
                        defaultParameters,
                        defaultGrouping,
                        dataTable,
                        elementColumnName)
                    { }

                    /// <summary>
                    /// Takes only the file names; Init uses this overload and hands its table back
                    /// separately through the out parameter.
                    /// </summary>
                    public AnalyticalSpacesController(
                        string ParametersFileName,
                        string GroupingsFileName) : base(ParametersFileName, GroupingsFileName)
                    { }

                    /// <summary>
                    /// Builds the browser table of the calculated spaces, one row per space with a
                    /// spatial element, and a controller whose columns and tree levels come from the
                    /// space parameters and grouping files beside the add-in.
                    /// </summary>
                    public static AnalyticalSpacesController Init(EnergyData.agaEnergyData energyData, out DataTable dt)
                    {
                        // The table is created here and returned through dt rather than passed to
                        // the controller, so the caller must supply it to the browser itself.
                        dt = new DataTable();
                        // AGAElementHid is the element key column; InitElementBrowserData uses the
                        // same name when it creates the element manager, so the two must match.
                        dt.Columns.Add("AGAElementHid", typeof(object));
                        FillAnalyticalSpacesDataFromEnergyData(energyData, ref dt);
                        return new AnalyticalSpacesController(GlobalConstantsAnalysis.ParametersAnalysis_Space, GlobalConstantsAnalysis.GroupingAnalysis_Space);
                    }


                    #endregion

                    #region FormModifyElementsGroupingByParameters

                    /// <summary>
                    /// Caches the browser, its application and the active document for the other
                    /// handlers. An active UI document must exist at this point, or the document
                    /// lookup throws.
                    /// </summary>
                    public void InitController(ref ElementBrowserCompact elementBrowser)
                    {
                        _elementBrowser = elementBrowser;
                        _uiApp = _elementBrowser.uiApp;
                        _document = _elementBrowser.uiApp.ActiveUIDocument.Document;
                        var cm = elementBrowser.bidBrowser.GridContextMenu;
                    }

                    /// <summary>
                    /// Runs the stored formulas for one parameter on the selected elements. It acts
                    /// only when exactly one grid column is selected; with no columns or with two
                    /// selected, it does nothing.
                    /// </summary>
                    private void miCalculate_Click(object sender, EventArgs e)
                    {
                        List<DataGridViewColumn> columns = _elementBrowser.GetSelectedColumns();
                        if (columns.Count == 1)
                        {
                            // The column name is used as the parameter whose formulas are looked
                            // up in FormulasFileName.
                            string formula_parameterName = columns[0].Name;
                            var elements = _elementBrowser.GetSelectedElementInfoCSList();
                            FormulaData.Calculate(
                                GetType().Assembly,
                                _document,
                                FormulasFileName,
                                formula_parameterName,
                                elements);
                            // Regenerates the document once, after the calculation has written
                            // values to all selected elements.
                            MelreRel.ElementUtils.DocumentRefreshUtils.RegenerateDocument(_document);
                        }
                    }

                    /// <summary>
                    /// Lets the user edit the normative input values of one parameter's formula and
                    /// stores the result on every selected element. It needs exactly one selected
                    /// column and exactly one formula entry for that column's name; any other count
                    /// leaves it without effect.
                    /// </summary>
                    private void miSetNormatives_Click(object sender, EventArgs e)
                    {
                        List<DataGridViewColumn> columns = _elementBrowser.GetSelectedColumns();
                        if (columns.Count == 1)
                        {
                            string formula_parameterName = columns[0].Name;
                            List<FormulaData> formulaDatas =
                                FormulaData.GetFormulaData(
                                GetType().Assembly,
                                _document,
                                FormulasFileName,
                                formula_parameterName);
                            if (formulaDatas.Count == 1)
                            {
                                // One row per normative item; the item object column lets the
                                // edited rows be matched back to their items on OK.
                                DataTable dtNormatives = new DataTable();
                                dtNormatives.Columns.Add(NormativeDataItem_ColumnName, typeof(NormativeDataItem));
                                dtNormatives.Columns.Add("Name");
                                dtNormatives.Columns.Add("Source");
                                dtNormatives.Columns.Add("Value", typeof(Double));

                                FormulaData formulaData = formulaDatas[0];
                                foreach (NormativeDataItem normativeDataItem in formulaData.NormativeData.NormativeDataItems)
                                {
                                    DataRow dr = dtNormatives.NewRow();
                                    dr[NormativeDataItem_ColumnName] = normativeDataItem;
                                    dr["Name"] = normativeDataItem.Name;
                                    dr["Value"] = normativeDataItem.Value;
                                    dr["Source"] = normativeDataItem.Source.ToString();
                                    dtNormatives.Rows.Add(dr);
                                }

                                string configurationName = "vz001";

                                var form = new MelreRel.Revit.Extentions.Common.Forms.FormShowData(
                                    dtNormatives.DefaultView,
                                    configurationName,
                                    DataGridViewSelectionMode.CellSelect,
                                    new bool[] { false },
                                    new int[] { 10 },
                                    new string[] { NormativeDataItem_ColumnName, "Name", "Source", "Value" });
                                // Must be set before ShowDialog, because the after-shown handler
                                // reads it to build the formula label.
                                _currentFormula = formulaData.Formula;
                                // After the form is shown, only Value can be edited. Validating
                                // parses comma decimals into _changedValue and validated writes
                                // them back, and a double-click on a formula-result value opens
                                // its file.
                                form.ShowDataAfterShown += new EventHandler(Normatyve_FormShowData);
                                form.ShowDataCellDoubleClick += new DataGridViewCellEventHandler(Normatyve_CellDoubleClick);
                                form.dataGrid.CellValidating += new DataGridViewCellValidatingEventHandler(Normatyve_CellValidating);
                                form.dataGrid.CellValidated += new DataGridViewCellEventHandler(Normatyve_CellValidated);
                                
                                // Edits are applied only on OK, and cancelling discards them; the
                                // form is disposed in either case.
                                if (form.ShowDialog() == DialogResult.OK)
                                {
                                    // The edits go into a copy with a fresh normative list, and
                                    // each item is cloned before its value is changed, so the
                                    // items shown in the grid are not modified.
                                    FormulaData editedFormulaData = formulaData.Clone(false);
                                    editedFormulaData.NormativeData = new NormativeData();
                                    editedFormulaData.NormativeData.NormativeDataItems = new List<NormativeDataItem>();
                                    // Rows whose item cell holds no NormativeDataItem are skipped
                                    // and drop out of the saved list.
                                    foreach (DataGridViewRow row in form.dataGrid.Rows)
                                    {
                                        var ndi = row.Cells[NormativeDataItem_ColumnName].Value as NormativeDataItem;
                                        if (ndi != null)
                                        {
                                            NormativeDataItem cndi = ndi.Clone();
                                            // A cleared cell keeps the item's value.
                                            if (row.Cells["Value"].Value is double value) cndi.Value = value;
                                            editedFormulaData.NormativeData.NormativeDataItems.Add(cndi);
                                        }
                                    }

                                    // The same edited data is serialized onto each selected
                                    // element, and the document is then regenerated once.
                                    foreach (Autodesk.Revit.DB.Element el in _elementBrowser.GetSelectedElementInfoCSList())
                                    {
                                        editedFormulaData.Serialize(el);
                                    }

                                    MelreRel.ElementUtils.DocumentRefreshUtils.RegenerateDocument(_document);
                                }
                                form.Dispose();
                            }
                        }
                    }

                    /// <summary>
                    /// Runs after Normatyve_CellValidating for the same cell. If a comma value was
                    /// parsed there, it replaces the cell value with the number and resets the
                    /// field, so the number is used only once.
                    /// </summary>
                    private void Normatyve_CellValidated(object sender, DataGridViewCellEventArgs e)
                    {
                        if (_changedValue != null)
                        {
                            DataGridView dataGridView = sender as DataGridView;
                            if (dataGridView != null)
                            {
                                dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = _changedValue;
                                _changedValue = null;
                            }
                        }
                    }

                    /// <summary>
                    /// Handles a comma typed as the decimal separator. Text such as "12,5" becomes
                    /// "12.5" and is parsed with the invariant culture, giving 12.5 whatever the
                    /// current culture. Text without a comma is left to the grid's own parsing.
                    /// </summary>
                    private void Normatyve_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
                    {
                        DataGridView dataGridView = sender as DataGridView;
                        if (dataGridView != null)
                        {
                            // Only the Value column is reinterpreted; edits in other columns pass
                            // through untouched.
                            if (dataGridView.Columns[e.ColumnIndex].Name == "Value")
                            {
                                string FormattedValue = e.FormattedValue.ToString();
                                if (FormattedValue.LastIndexOf(",") > -1)
                                {
                                    try
                                    {
                                        _changedValue = double.Parse(FormattedValue.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    catch (Exception)
                                    {
                                        // Text such as "1,2,3" becomes "1.2.3", which fails to
                                        // parse and leaves the field null, so the grid handles the
                                        // raw text itself.
                                        _changedValue = null;
                                    }
                                }
                            }
                        }
                        // Validation is never cancelled here, so every edit goes on to
                        // CellValidated.
                        e.Cancel = false;
                    }

                    /// <summary>
                    /// Double-clicking a Value cell opens the file behind an item whose source is
                    /// FormulaResult and that names a file. Other sources or an empty file name do
                    /// nothing.
                    /// </summary>
                    private void Normatyve_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
                    {
                        DataGridView dataGridView = sender as DataGridView;
                        if (dataGridView != null)
                        {
                            if (dataGridView.Columns[e.ColumnIndex].Name == "Value")
                            {
                                NormativeDataItem normativeDataItem = dataGridView.Rows[e.RowIndex].Cells[NormativeDataItem_ColumnName].Value as NormativeDataItem;
                                if (normativeDataItem != null)
                                {
                                    if (normativeDataItem.Source == NormativeDataItemSource.FormulaResult && !string.IsNullOrEmpty(normativeDataItem.FileName))
                                    {
                                        MelreRel.Revit.Extentions.Utilities.ProgramData.OpenFile(GetType().Assembly, _document, normativeDataItem.FileName);
                                    }
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Runs once the dialog is shown. The grid becomes editable, but every column
                    /// except Value is made read-only, so the user can change only values; row
                    /// headers and the form's message are hidden, and the current formula appears
                    /// in a label docked at the bottom.
                    /// </summary>
                    private void Normatyve_FormShowData(object sender, EventArgs e)
                    {
                        MelreRel.Revit.Extentions.Common.Forms.FormShowData form = sender as MelreRel.Revit.Extentions.Common.Forms.FormShowData;
                        if (form != null)
                        {
                            form.dataGrid.ReadOnly = false;
                            form.dataGrid.RowHeadersVisible = false;
                            foreach (DataGridViewColumn column in form.dataGrid.Columns)
                            {
                                column.ReadOnly = true;
                            }
                            form.dataGrid.Columns["Value"].ReadOnly = false;
                            form._msg.Visible = false;

                            var lblFormula = new Label();
                            lblFormula.AutoSize = true;
                            lblFormula.Dock = DockStyle.Bottom;
                            lblFormula.Location = new System.Drawing.Point(3, 0);
                            lblFormula.Name = "formulaMessageLabel";
                            lblFormula.Size = new System.Drawing.Size(35, 13);
                            lblFormula.TabIndex = 5;
                            lblFormula.Text = _currentFormula;

                            form.TableLayoutBottomLeft.Controls.Add(lblFormula, 1, 0);
                        }
                    }

                    #endregion

                    /// <summary>
                    /// Prepares the browser for a data set and returns whether it can be shown. It
                    /// resets the browser's selection, parameter and hidden-column collections
                    /// first, so even a false result leaves them empty.
                    /// </summary>
                    public bool InitElementBrowserData(Form form, UIApplication uiApp, DataTable data, ref ElementBrowserCompact elementBrowser)
                    {
                        elementBrowser.uiApp = uiApp;
                        elementBrowser.selectedElements = new HashSet<Autodesk.Revit.DB.Element>();
                        elementBrowser.allParameters = new Dictionary<string, MelreRel.ElementExtentions.ParameterInfo>();
                        elementBrowser.hiddenColumns = new HashSet<string>();

                        // allParameters was just emptied, so commonParameters also starts as an
                        // empty copy.
                        elementBrowser.commonParameters = new Dictionary<string, MelreRel.ElementExtentions.ParameterInfo>(elementBrowser.allParameters);

                        // An empty data table returns false before any table is built or the grid
                        // is initialized.
                        if (data.Rows.Count == 0) return false;

                        // BuildTable comes from the base controller; a null result also makes the
                        // method return false.
                        elementBrowser._dataTable = BuildTable(
                            data,
                            elementBrowser,
                            new string[] { GlobalConstantsAnalysis.Field_EnergyAnalysisObject },
                            true);

                        if (elementBrowser._dataTable == null)
                        {
                            return false;
                        }

                        try
                        {
                            // A controller that implements IBidBrowserDataProceeder may adjust the
                            // table and the parameter map. Exceptions from it are ignored, and
                            // initialization goes on with the table as it stands.
                            MelreRel.Revit.Extentions.Common.Interfaces.IBidBrowserDataProceeder dp = elementBrowser.controler as MelreRel.Revit.Extentions.Common.Interfaces.IBidBrowserDataProceeder;
                            if (dp != null)
                            {
                                Dictionary<string, MelreRel.ElementExtentions.ParameterInfo> allParameters = elementBrowser.allParameters;
                                dp.PrepareBidBrowserData(elementBrowser._dataTable, ref allParameters);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        elementBrowser.bidBrowser.Init(
                            uiApp,
                            elementBrowser._dataTable,
                            elementBrowser.selectedParameters,
                            elementBrowser.controler,
                            false
                            );

                        // The element manager is created only once per browser; later calls keep
                        // the existing one, bound to the form and key column of the first call.
                        if (elementBrowser._bem == null)
                        {
                            elementBrowser._bem = new BidBrowserElementManagerCompact(
                            form,
                            elementBrowser.bidBrowser,
                            "AGAElementHid",
                            uiApp,
                            elementBrowser.pnDynamicSection
                            );
                            elementBrowser._bem.GenerateElementSelectionFunction();
                        }
                        return true;
                    }

                    /// <summary>
                    /// Fills an expanding node's children only after Form_Shown has set IsLoaded,
                    /// so expansions raised before the form is shown are ignored.
                    /// </summary>
                    public void TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
                    {
                        var form = _elementBrowser.FindForm() as MelreRel.Revit.Extentions.Common.Controls.FormModifyElementsGroupingByParametersCompact;
                        if (form != null)
                        {
                            if (form.IsLoaded)
                            {
                                SetNodes(e.Node);
                            }
                        }
                    }

                    /// <summary>
                    /// Sets the IsLoaded flag that TreeView_BeforeExpand tests; senders other than
                    /// FormAnalyticalSpaces are ignored.
                    /// </summary>
                    public void Form_Shown(object sender, EventArgs e)
                    {
                        FormAnalyticalSpaces analyticalSpaces = sender as FormAnalyticalSpaces;
                        if (analyticalSpaces != null)
                        {
                            analyticalSpaces.IsLoaded = true;
                        }
                    }

                    /// <summary>
                    /// Adds detail under the children of mainNode, one level ahead of the
                    /// expansion. Only children that have no subnodes yet and carry a
                    /// BidBrowserTreeViewTag are filled, so a child filled on an earlier expansion
                    /// is not filled again.
                    /// </summary>
                    public void SetNodes(TreeNode mainNode)
                    {
                        if (mainNode.Nodes != null)
                        {
                            foreach (TreeNode childNode in mainNode.Nodes)
                            {
                                if (childNode.Nodes.Count == 0)
                                {
                                    if (childNode.Tag is MelreRel.Revit.Extentions.Common.Controls.BidBrowserTreeViewTag)
                                    {
                                        DataTable dt = _elementBrowser.bidBrowser.GetNodeData(childNode);
                                        // Detail is added only when the node stands for exactly
                                        // one row; a group node covering several spaces, or none,
                                        // gets nothing.
                                        if (dt.Rows.Count == 1)
                                        {
                                            try
                                            {
                                                // A Revit EnergyAnalysisSpace paired with a Room
                                                // gets space detail; otherwise an
                                                // agaEnergyAnalysisSpace gets surface detail and
                                                // then additional detail.
                                                EnergyAnalysisSpace energyAnalysisSpace = dt.Rows[0][GlobalConstantsAnalysis.Field_EnergyAnalysisObject] as EnergyAnalysisSpace;
                                                if (energyAnalysisSpace != null)
                                                {
                                                    // If the key cell holds no ElementInfoCS, reading
                                                    // Element throws and the catch below skips the node.
                                                    Room room = (dt.Rows[0]["AGAElementHid"] as MelreRel.ElementExtentions.ElementInfoCS).Element as Room;
                                                    if (room != null)
                                                    {
                                                        // DetailModel takes the node by ref, and a foreach
                                                        // variable cannot be passed by ref, so a local copy
                                                        // is used.
                                                        TreeNode node = childNode;
                                                        DetailModel.SetSpaces(room, ref energyAnalysisSpace, ref node);
                                                    }
                                                }
                                                else
                                                {
                                                    global::MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace spaceData = dt.Rows[0][GlobalConstantsAnalysis.Field_EnergyAnalysisObject] as global::MelreRel.Revit.BuildingEnergy.Analysis.EnergyData.agaEnergyAnalysisSpace;
                                                    if (spaceData != null)
                                                    {
                                                        TreeNode node = childNode;
                                                        DetailModel.SetSpacesSurfaces(ref spaceData, ref node);
                                                        DetailModel.SetSpacesAdditional(ref spaceData, ref node);
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }
                                        // The node's table is disposed and a full collection is
                                        // forced after every leaf, whether or not detail was
                                        // added.
                                        dt.Dispose();
                                        dt = null;
                                        GC.Collect();
                                    }
                                }
                            }
                        }
                    }


                    /// <summary>
                    /// Adds the typed energy-object column and one row per space that has a spatial
                    /// element; spaces without one are skipped. For example, three spaces of which
                    /// one has a null SpatialElement give two rows.
                    /// </summary>
                    static private void FillAnalyticalSpacesDataFromEnergyData(EnergyData.agaEnergyData energyData, ref DataTable dt)
                    {
                        dt.Columns.Add(GlobalConstantsAnalysis.Field_EnergyAnalysisObject, typeof(EnergyData.agaEnergyAnalysisSpace));
                        foreach (EnergyData.agaEnergyAnalysisSpace energyAnalysisSpace in energyData.Spaces)
                        {
                            Autodesk.Revit.DB.Element spatialElement = energyAnalysisSpace.SpatialElement;
                            if (spatialElement != null)
                            {
                                DataRow dataRow = dt.NewRow();
                                // The key column holds the Revit element itself, next to the space
                                // object in the energy column.
                                dataRow["AGAElementHid"] = spatialElement;
                                dataRow[GlobalConstantsAnalysis.Field_EnergyAnalysisObject] = energyAnalysisSpace;
                                dt.Rows.Add(dataRow);
                            }
                        }
                    }
                }
            }
        }
    }
}
