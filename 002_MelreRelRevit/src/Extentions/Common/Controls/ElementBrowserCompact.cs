using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The compact element browser: the tree and grid (bidBrowser) above a dynamic panel that
    /// hosts may fill. Its controller fills the public fields and initialises bidBrowser.
    /// </summary>
    public class ElementBrowserCompact : UserControl
    {
        public UIApplication uiApp;
        public HashSet<Element> selectedElements = new HashSet<Element>();
        public Dictionary<string, ParameterInfo> allParameters = new Dictionary<string, ParameterInfo>();
        public Dictionary<string, ParameterInfo> commonParameters = new Dictionary<string, ParameterInfo>();
        /// <summary>Columns of the browser's tables that the grid does not show.</summary>
        public HashSet<string> hiddenColumns = new HashSet<string>();
        /// <summary>The parameters shown as grid columns, in order.</summary>
        public List<ParameterInfo> selectedParameters = new List<ParameterInfo>();
        public DataTable _dataTable;
        public BidBrowserControler controler;
        public BidBrowserCompact bidBrowser;
        public BidBrowserElementManagerCompact _bem;
        public Panel pnDynamicSection;
        /// <summary>When set, the grouping parameters are grid columns too.</summary>
        public bool AddBidGoupingParameters = true;

        public ElementBrowserCompact()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid columns that are selected or have a selected cell.
        /// </summary>
        public List<DataGridViewColumn> GetSelectedColumns()
        {
            return bidBrowser.GetSelectedColumns();
        }

        /// <summary>
        /// The elements of the selected grid rows.
        /// </summary>
        public List<ElementInfoCS> GetSelectedElementInfoCSList()
        {
            string column = controler?.ElementColumnName ?? BidBrowserControler.DefaultElementColumnName;
            return bidBrowser.GetSelectedRows()
                .Select(row => row[column] as ElementInfoCS ?? ToInfo(row[column] as Element))
                .Where(info => info != null)
                .ToList();
        }

        private static ElementInfoCS ToInfo(Element element)
        {
            return element == null ? null : new ElementInfoCS(element, true);
        }

        private void InitializeComponent()
        {
            this.bidBrowser = new BidBrowserCompact();
            this.pnDynamicSection = new Panel();

            this.bidBrowser.Name = "bidBrowser";
            this.bidBrowser.Dock = DockStyle.Fill;

            this.pnDynamicSection.Name = "pnDynamicSection";
            this.pnDynamicSection.Dock = DockStyle.Bottom;
            this.pnDynamicSection.Height = 60;

            this.Name = "ElementBrowserCompact";
            this.Size = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.bidBrowser);
            this.Controls.Add(this.pnDynamicSection);
        }
    }
}
