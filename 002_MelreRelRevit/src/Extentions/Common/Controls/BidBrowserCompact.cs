using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions.Common.Interfaces;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The tree and grid of the compact element browser. The tree has a root node, one level of
    /// grouping nodes per grouping parameter and one row node (tagged BidBrowserTreeViewTag) per
    /// table row; hosts may add nodes of their own under the row nodes. Selecting a node shows its
    /// rows in the grid, or, for a node tagged TreeViewNodeCommands, lets the form
    /// (ITreeViewNodeCommandsProceeder) fill the grid.
    /// </summary>
    public class BidBrowserCompact : UserControl
    {
        private SplitContainer splitContainer;
        private TreeView treeView;
        public DataGridView dataGrid;
        private ContextMenuStrip gridContextMenu;

        private DataTable _data;
        private DataTable _shownTable;
        private BidBrowserControler _controler = new BidBrowserControler();
        private bool _expandGroups;

        public BidBrowserCompact()
        {
            InitializeComponent();
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        /// <summary>
        /// The grid's menu. Its items miShowElementById, miIsolateSelectedElementsInActiveView,
        /// miUnhideHiddenElements and miSeparator are looked up by name; the element manager gives
        /// them their actions.
        /// </summary>
        public ContextMenuStrip GridContextMenu
        {
            get { return gridContextMenu; }
        }

        /// <summary>
        /// Builds the tree from the table (the rows' elements give the grouping values) and shows
        /// every row in the grid. The table already holds the selected parameters' columns, in
        /// order; expandGroups opens the grouping nodes.
        /// </summary>
        public void Init(UIApplication uiApp, DataTable data, List<ParameterInfo> selectedParameters, BidBrowserControler controler, bool expandGroups)
        {
            _data = data;
            _controler = controler ?? new BidBrowserControler();
            _expandGroups = expandGroups;
            Rebuild();
        }

        /// <summary>
        /// Builds the tree again from the table given to Init; nodes added by hosts are dropped.
        /// </summary>
        public void Rebuild()
        {
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            TreeNode root = treeView.Nodes.Add(Ac.Mui.Localization.GetString("treeNodeAll", "All") + " (" + _data.Rows.Count + ")");
            foreach (DataRow row in _data.Rows)
            {
                Element element = BidBrowserControler.GetElement(row[_controler.ElementColumnName]);
                TreeNode parent = root;
                foreach (ParameterInfo grouping in _controler.GroupingParameters)
                {
                    string value = BidBrowserControler.GetParameterText(element, grouping.Name);
                    if (value.Length == 0) value = "-";
                    TreeNode group = parent.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag == null && n.Text == value);
                    if (group == null)
                    {
                        group = parent.Nodes.Add(value);
                        group.ToolTipText = grouping.Name;
                    }
                    parent = group;
                }
                parent.Nodes.Add(new TreeNode(RowText(element, row)) { Tag = new BidBrowserTreeViewTag(row) });
            }
            if (_expandGroups) root.ExpandAll();
            treeView.EndUpdate();

            treeView.SelectedNode = root;
            ShowNode(root);
        }

        /// <summary>
        /// A new table with the rows of the node: its own row for a row node, the rows of every
        /// row node below it otherwise (nodes under row nodes are not rows). Empty before Init.
        /// </summary>
        public DataTable GetNodeData(TreeNode node)
        {
            if (_data == null) return new DataTable();
            DataTable table = _data.Clone();
            foreach (DataRow row in GetRows(node)) table.ImportRow(row);
            return table;
        }

        /// <summary>
        /// The table rows behind the grid rows that are selected or have a selected cell, in grid
        /// order; rows of a table that is not the browser's own give none.
        /// </summary>
        public List<DataRow> GetSelectedRows()
        {
            var rows = new HashSet<DataGridViewRow>(dataGrid.SelectedRows.Cast<DataGridViewRow>());
            foreach (DataGridViewCell cell in dataGrid.SelectedCells) rows.Add(cell.OwningRow);
            return rows.OrderBy(r => r.Index)
                .Select(r => (r.DataBoundItem as DataRowView)?.Row)
                .Where(r => r != null && r.Table.Columns.Contains(_controler.ElementColumnName))
                .ToList();
        }

        /// <summary>
        /// The columns that are selected or have a selected cell, in display order.
        /// </summary>
        public List<DataGridViewColumn> GetSelectedColumns()
        {
            var columns = new HashSet<DataGridViewColumn>(dataGrid.SelectedColumns.Cast<DataGridViewColumn>());
            foreach (DataGridViewCell cell in dataGrid.SelectedCells) columns.Add(cell.OwningColumn);
            return columns.OrderBy(c => c.DisplayIndex).ToList();
        }

        private IEnumerable<DataRow> GetRows(TreeNode node)
        {
            BidBrowserTreeViewTag tag = node.Tag as BidBrowserTreeViewTag;
            if (tag != null) return new[] { tag.Row };
            return node.Nodes.Cast<TreeNode>().SelectMany(GetRows);
        }

        private static string RowText(Element element, DataRow row)
        {
            SpatialElement spatialElement = element as SpatialElement;
            if (spatialElement != null) return (spatialElement.Number + " " + spatialElement.Name).Trim();
            if (element != null) return element.Name;
            return (row.Table.Rows.IndexOf(row) + 1).ToString();
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowNode(e.Node);
        }

        private void ShowNode(TreeNode node)
        {
            if (node.Tag is TreeViewNodeCommands)
            {
                ITreeViewNodeCommandsProceeder proceeder = FindForm() as ITreeViewNodeCommandsProceeder;
                if (proceeder != null)
                {
                    DataGridView grid = dataGrid;
                    proceeder.AfterSelect(ref grid, node);
                }
                else
                {
                    dataGrid.DataSource = null;
                }
            }
            else
            {
                dataGrid.DataSource = GetNodeData(node);
            }

            // The tables of GetNodeData belong to the browser; those of the form's nodes do not.
            if (_shownTable != null && _shownTable != dataGrid.DataSource) _shownTable.Dispose();
            _shownTable = node.Tag is TreeViewNodeCommands ? null : dataGrid.DataSource as DataTable;
            HideColumns();
        }

        /// <summary>
        /// Hides the element column and the browser's hidden columns.
        /// </summary>
        private void HideColumns()
        {
            HashSet<string> hidden = null;
            for (System.Windows.Forms.Control c = Parent; c != null && hidden == null; c = c.Parent)
            {
                hidden = (c as ElementBrowserCompact)?.hiddenColumns;
            }

            foreach (DataGridViewColumn column in dataGrid.Columns)
            {
                if (column.Name == _controler.ElementColumnName || (hidden != null && hidden.Contains(column.Name)))
                {
                    column.Visible = false;
                }
            }
        }

        private void DataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            HideColumns();
        }

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.treeView = new TreeView();
            this.dataGrid = new DataGridView();
            this.gridContextMenu = new ContextMenuStrip();

            this.gridContextMenu.Name = "GridContextMenu";
            this.gridContextMenu.Items.Add(new ToolStripMenuItem(Ac.Mui.Localization.GetString("menuItemShowElements", "Show elements")) { Name = "miShowElementById" });
            this.gridContextMenu.Items.Add(new ToolStripMenuItem(Ac.Mui.Localization.GetString("menuItemIsolateSelectedElementsInActiveView", "Isolate in active view")) { Name = "miIsolateSelectedElementsInActiveView" });
            this.gridContextMenu.Items.Add(new ToolStripMenuItem(Ac.Mui.Localization.GetString("menuItemUnhideHiddenElements", "Unhide hidden elements")) { Name = "miUnhideHiddenElements" });
            this.gridContextMenu.Items.Add(new ToolStripSeparator() { Name = "miSeparator" });

            this.treeView.Name = "treeView";
            this.treeView.Dock = DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.ShowNodeToolTips = true;
            this.treeView.AfterSelect += new TreeViewEventHandler(this.TreeView_AfterSelect);

            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Dock = DockStyle.Fill;
            this.dataGrid.ReadOnly = true;
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.ContextMenuStrip = this.gridContextMenu;
            this.dataGrid.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.DataGrid_DataBindingComplete);

            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Panel1.Controls.Add(this.treeView);
            this.splitContainer.Panel2.Controls.Add(this.dataGrid);

            this.Name = "BidBrowserCompact";
            this.Size = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.splitContainer);
            this.splitContainer.SplitterDistance = 220;
        }
    }
}
