/*
 * A dialog that shows the analytical spaces of an energy analysis detail model in a grouping
 * element browser, and shows a tree node's data table in the grid. ShowDialog prepares the browser
 * through its AnalyticalSpacesController, hands that controller the detail model, and wires the
 * tree-expansion and form-shown handlers before the modal dialog opens. AfterSelect is the tree
 * callback that fills the grid.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Interfaces;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Utilities;

using MelreRel.Utilities;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.BuildingEnergy.Analysis.Forms
{
    public class FormAnalyticalSpaces : Extentions.Common.Controls.FormModifyElementsGroupingByParametersCompact, Extentions.Common.Interfaces.ITreeViewNodeCommandsProceeder
    {
        acEnergyAnalysisDetailModel _detailModel;

        public FormAnalyticalSpaces(UIApplication uiApp, string caption, ElementInfoControler4SelectedParameters controller, acEnergyAnalysisDetailModel detailModel) : base(uiApp, caption, controller)
        {
            this._detailModel = detailModel;
        }

        /// <summary>
        /// Returns Abort without showing anything when the browser's controller is not an
        /// AnalyticalSpacesController or its data initialisation fails. bid is passed by ref, so
        /// the controller checked further down is read from whatever browser the initialisation
        /// left behind.
        /// </summary>
        public DialogResult ShowDialog(List<Document> allDocuments, DataTable data)
        {
            var bid = base.GetElementBrowser();
            bid.AddBidGoupingParameters = false;
            var c = bid.controler as Controllers.AnalyticalSpacesController;

            if (c == null) return DialogResult.Abort;
            if (c.InitElementBrowserData(this, _uiApp, data, ref bid) == false) return DialogResult.Abort;

            bid.bidBrowser.GridContextMenu.Items["miUnhideHiddenElements"].Visible = false;
            bid.bidBrowser.GridContextMenu.Items["miIsolateSelectedElementsInActiveView"].Visible = false;
            bid.bidBrowser.GridContextMenu.Items["miShowElementById"].Visible = false;
            bid.bidBrowser.GridContextMenu.Items["miSeparator"].Visible = false;

            bid.pnDynamicSection.Visible = false;

            var groupingController = bid.controler as IFormModifyElementsGroupingByParametersControllerCompact;

            if (groupingController != null)
            {
                groupingController.InitController(ref bid);
            }

            IsLoaded = true;

            if (bid.controler is Controllers.AnalyticalSpacesController c1)
            {
                IsLoaded = false;
                c1.DetailModel = _detailModel;

                bid.bidBrowser.TreeView.BeforeExpand += c1.TreeView_BeforeExpand;
                this.Shown += c1.Form_Shown;
            }
            return ShowDialog();
        }

        /// <summary>
        /// The grid is cleared first. A node whose tag is not TreeViewNodeCommands, or whose
        /// Command_03 value is not a DataTable, therefore leaves the grid empty instead of showing
        /// the previous node's rows.
        /// </summary>
        public void AfterSelect(ref DataGridView dataGridView, TreeNode node)
        {
            dataGridView.DataSource = null;

            var tag = node.Tag as MelreRel.Revit.Extentions.Common.TreeViewNodeCommands;

            if (tag != null)
            {
                dataGridView.DataSource = tag.GetCommandValue(TreeViewNodeCommandType.Command_03) as DataTable;
            }
        }
    }
}
