using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Modal dialog showing a table in a read-only grid, with OK and Cancel. Hosts may make the
    /// grid editable, add a grid menu (InitGridContextMenuStrip) and put controls of their own in
    /// the bottom-left layout beside the message label.
    /// </summary>
    public class FormShowData : Form
    {
        public DataGridView dataGrid;
        /// <summary>A message line for hosts, at column 0 of TableLayoutBottomLeft; empty.</summary>
        public Control _msg;
        /// <summary>Bottom-left layout: one row, two columns; column 0 holds _msg.</summary>
        public TableLayoutPanel TableLayoutBottomLeft;

        private TableLayoutPanel tableLayoutBottom;
        private FlowLayoutPanel panelButtons;
        private Button buttonOK;
        private Button buttonCancel;

        private readonly bool[] _columnVisible;
        private readonly int[] _columnWidth;
        private readonly string[] _columnHeader;
        private readonly int _sortColumnIndex;

        /// <summary>
        /// Raised when the form is first shown; the sender is the form.
        /// </summary>
        public event EventHandler ShowDataAfterShown;

        /// <summary>
        /// Raised on a double-click in a grid cell; the sender is the grid.
        /// </summary>
        public event DataGridViewCellEventHandler ShowDataCellDoubleClick;

        /// <summary>
        /// The arrays set the columns' visibility, width and header text by column index and may
        /// be shorter than the column list (a null header keeps the column name). A non-negative
        /// sortColumnIndex sorts on that column, ascending; an empty size keeps the default size.
        /// </summary>
        public FormShowData(DataView view, string title, DataGridViewSelectionMode selectionMode, bool[] columnVisible, int[] columnWidth, string[] columnHeader, int sortColumnIndex = -1, Size size = default(Size), object tag = null)
        {
            InitializeComponent();
            Text = title;
            Tag = tag;
            if (!size.IsEmpty) Size = size;

            _columnVisible = columnVisible ?? new bool[0];
            _columnWidth = columnWidth ?? new int[0];
            _columnHeader = columnHeader ?? new string[0];
            _sortColumnIndex = sortColumnIndex;

            dataGrid.SelectionMode = selectionMode;
            dataGrid.DataSource = view;
        }

        /// <summary>
        /// Hides the Cancel button, leaving OK as the only way to close besides the window's box.
        /// </summary>
        public bool HideCancelButton
        {
            set { buttonCancel.Visible = !value; }
        }

        /// <summary>
        /// The grid's context menu; null until InitGridContextMenuStrip.
        /// </summary>
        public ContextMenuStrip GridContextMenuStrip { get; private set; }

        /// <summary>
        /// Gives the form's grid an empty context menu for hosts to fill.
        /// </summary>
        public void InitGridContextMenuStrip(FormShowData form)
        {
            form.GridContextMenuStrip = new ContextMenuStrip() { Name = "GridContextMenuStrip" };
            form.dataGrid.ContextMenuStrip = form.GridContextMenuStrip;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                DataGridViewColumn column = dataGrid.Columns[i];
                if (i < _columnVisible.Length) column.Visible = _columnVisible[i];
                if (i < _columnWidth.Length) column.Width = _columnWidth[i];
                if (i < _columnHeader.Length && _columnHeader[i] != null) column.HeaderText = _columnHeader[i];
            }
            if (_sortColumnIndex >= 0 && _sortColumnIndex < dataGrid.Columns.Count)
            {
                dataGrid.Sort(dataGrid.Columns[_sortColumnIndex], ListSortDirection.Ascending);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ShowDataAfterShown?.Invoke(this, e);
        }

        private void DataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            ShowDataCellDoubleClick?.Invoke(dataGrid, e);
        }

        private void InitializeComponent()
        {
            this.dataGrid = new DataGridView();
            this.TableLayoutBottomLeft = new TableLayoutPanel();
            this._msg = new Label();
            this.tableLayoutBottom = new TableLayoutPanel();
            this.panelButtons = new FlowLayoutPanel();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();

            this.dataGrid.Name = "dataGrid";
            this.dataGrid.Dock = DockStyle.Fill;
            this.dataGrid.ReadOnly = true;
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.DataGrid_CellDoubleClick);

            this._msg.Name = "labelMessage";
            this._msg.AutoSize = true;
            this._msg.Dock = DockStyle.Fill;

            this.TableLayoutBottomLeft.Name = "TableLayoutBottomLeft";
            this.TableLayoutBottomLeft.Dock = DockStyle.Fill;
            this.TableLayoutBottomLeft.ColumnCount = 2;
            this.TableLayoutBottomLeft.RowCount = 1;
            this.TableLayoutBottomLeft.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.TableLayoutBottomLeft.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.TableLayoutBottomLeft.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.TableLayoutBottomLeft.Controls.Add(this._msg, 0, 0);

            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.AutoSize = true;

            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = Ac.Mui.Localization.GetString("buttonOK", "OK");
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.AutoSize = true;

            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Dock = DockStyle.Fill;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);

            this.tableLayoutBottom.Name = "tableLayoutBottom";
            this.tableLayoutBottom.Dock = DockStyle.Bottom;
            this.tableLayoutBottom.AutoSize = true;
            this.tableLayoutBottom.ColumnCount = 2;
            this.tableLayoutBottom.RowCount = 1;
            this.tableLayoutBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutBottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutBottom.Controls.Add(this.TableLayoutBottomLeft, 0, 0);
            this.tableLayoutBottom.Controls.Add(this.panelButtons, 1, 0);

            this.Name = "FormShowData";
            this.Size = new Size(600, 400);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.tableLayoutBottom);
        }
    }
}
