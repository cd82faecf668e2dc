/*
 * Handles the grid context-menu item that CheckParametersValuesAll_ShowDataAfterShown adds to the
 * missing-values form. It walks from the clicked item to its ContextMenuStrip and then to the
 * DataGridView that opened the menu. It collects the distinct ids in the first cell of each
 * selected row and passes them to SelectionUtils.SelectInRevit for the active document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.Utilities;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions.Utilities;
using System.Windows.Forms;
using MelreRel.Revit.Extentions.Common;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    #region acEnergyAnalysisDetailModel.EventHandlers

    /// <summary>
    /// acEnergyAnalysisDetailModel.EventHandlers
    /// </summary>
    public partial class acEnergyAnalysisDetailModel
    {
        #region private methods

        private void miShowElements_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            if (tsi != null)
            {
                ContextMenuStrip ts = tsi.GetCurrentParent() as ContextMenuStrip;
                if (ts != null)
                {
                    DataGridView dataGridView = ts.SourceControl as DataGridView;
                    if (dataGridView.SelectedRows == null) return;
                    if (dataGridView.SelectedRows.Count == 0) return;

                    // Duplicates are dropped because AddRow writes one row per missing parameter,
                    // so one element can fill several rows.
                    List<int> lstIds = new List<int>();
                    foreach (DataGridViewRow dataRow in dataGridView.SelectedRows)
                    {
                        // The first cell holds ElementId, the first column CreateDataTable adds.
                        int value = dataRow.Cells[0].Value.Cast_Int();
                        if (!lstIds.Any(item=>item==value))
                        {
                            lstIds.Add(value);
                        }
                    }

                    SelectionUtils.SelectInRevit(_uiApp.ActiveUIDocument, lstIds);
                }
            }


        }

        #endregion
    }
    #endregion

}
