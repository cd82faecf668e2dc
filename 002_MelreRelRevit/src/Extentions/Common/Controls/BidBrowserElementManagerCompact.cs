using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Connects the compact browser's grid to the model: the grid menu shows the elements of the
    /// selected rows in the model. The host's temporary view modes are not used, so the isolate
    /// and unhide items stay disabled. The dynamic panel is kept for hosts; nothing is put in it.
    /// </summary>
    public class BidBrowserElementManagerCompact
    {
        private readonly System.Windows.Forms.Form _form;
        private readonly BidBrowserCompact _browser;
        private readonly string _elementColumnName;
        private readonly UIApplication _uiApp;
        private readonly Panel _dynamicPanel;

        public BidBrowserElementManagerCompact(System.Windows.Forms.Form form, BidBrowserCompact browser, string elementColumnName, UIApplication uiApp, Panel dynamicPanel)
        {
            _form = form;
            _browser = browser;
            _elementColumnName = elementColumnName;
            _uiApp = uiApp;
            _dynamicPanel = dynamicPanel;
        }

        /// <summary>
        /// Gives the grid menu items their actions; call once per browser.
        /// </summary>
        public void GenerateElementSelectionFunction()
        {
            _browser.GridContextMenu.Items["miShowElementById"].Click += new EventHandler(ShowElements_Click);
            _browser.GridContextMenu.Items["miIsolateSelectedElementsInActiveView"].Enabled = false;
            _browser.GridContextMenu.Items["miUnhideHiddenElements"].Enabled = false;
        }

        /// <summary>
        /// Selects the elements of the selected rows in the active document and shows them.
        /// </summary>
        private void ShowElements_Click(object sender, EventArgs e)
        {
            UIDocument uiDoc = _uiApp?.ActiveUIDocument;
            if (uiDoc == null) return;

            List<ElementId> ids = _browser.GetSelectedRows()
                .Where(row => row.Table.Columns.Contains(_elementColumnName))
                .Select(row => BidBrowserControler.GetElement(row[_elementColumnName]))
                .Where(element => element != null && element.Document == uiDoc.Document)
                .Select(element => element.Id)
                .Distinct()
                .ToList();
            if (ids.Count == 0) return;

            uiDoc.Selection.SetElementIds(ids);
            uiDoc.ShowElements(ids);
        }
    }
}
