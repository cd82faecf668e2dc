using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MelreRel.Revit.BuildingEnergy;
using PelreLia.Gui;

namespace MelreRel.Revit.Extentions.Energy.PsiValues;

internal class PsiValueSelector : UserControl
{
    /// <summary>
    /// The d1 value of the one row the user may pick. Every other row is grayed, and the selection
    /// is pulled back to this row. It starts at -1 until SelectRowByD1 is called.
    /// </summary>
    private decimal _D1 = decimal.MinusOne;

    private PsiValueGroup _psiValueGroup;

    /// <summary>
    /// Column and row of the last cell selected on the d1 row, used to undo a selection elsewhere;
    /// -1 means none yet.
    /// </summary>
    private int _lastGoodSelectedColumn = -1;

    private int _lastGoodSelectedRow = -1;

    private PsiValueSubGroup _psiValueSubGroup;

    private IContainer components;

    internal Panel Panel1;

    internal PictureBox PictureBoxGroupImage;

    internal Label labelGroupTitle;

    internal DataGridView DataGridViewPsiValues;

    internal Button buttonSelectType;

    internal TableLayoutPanel TableLayoutPanel1;

    internal Panel Panel2;

    internal DataGridViewTextBoxColumn DataGridViewTextBoxColumnU;

    internal DataGridViewTextBoxColumn DataGridViewTextBoxColumnD1;

    internal DataGridViewTextBoxColumn DataGridViewTextBoxColumnPsi1;

    internal DataGridViewTextBoxColumn DataGridViewTextBoxColumnPsi2;

    internal DataGridViewTextBoxColumn DataGridViewTextBoxColumnPsi3;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PsiValueGroup PsiValueGroup
    {
        get
        {
            return _psiValueGroup;
        }
        set
        {
            _psiValueGroup = value;
            // Setting either the group or the subgroup rebuilds title, image, table and button
            // state.
            LoadGroupSubGroup();
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PsiValueSubGroup PsiValueSubGroup
    {
        get
        {
            return _psiValueSubGroup;
        }
        set
        {
            _psiValueSubGroup = value;
            LoadGroupSubGroup();
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public decimal PsiValue
    {
        get
        {
            // Cells hold text formatted with the current culture, so parsing uses the same
            // culture. The result is zero unless exactly one cell is selected.
            if (DataGridViewPsiValues.SelectedCells.Count == 1)
            {
                return Convert.ToDecimal(DataGridViewPsiValues.SelectedCells[0].Value.ToString());
            }

            return decimal.Zero;
        }
    }

    public PsiValueSelector()
    {
        // Load is hooked before InitializeComponent. A group or subgroup set before the control is
        // shown is drawn again once it loads.
        base.Load += PsiValueSelector_Load;
        InitializeComponent();
        GuiDisableCompatibleTextRendering.Run(this);
        if (!base.DesignMode)
        {
            Ac.Mui.Localization.SetControlsText(this);
        }
    }

    private void PsiValueSelector_Load(object sender, EventArgs e)
    {
        LoadGroupSubGroup();
    }

    /// <summary>
    /// Selects the row with the given D1 value, keeping the currently selected column.
    /// </summary>
    /// <param name="d1">D1 value of the row to select</param>
    public void SelectRowByD1(decimal d1)
    {
        _D1 = d1;
        string columnName = DataGridViewTextBoxColumnPsi1.Name;
        if (DataGridViewPsiValues.SelectedCells.Count > 0)
        {
            columnName = DataGridViewPsiValues.Columns[DataGridViewPsiValues.SelectedCells[0].ColumnIndex].Name;
        }

        foreach (DataGridViewRow item in DataGridViewPsiValues.Rows)
        {
            if (Convert.ToDecimal(item.Cells[DataGridViewTextBoxColumnD1.Name].Value) == d1)
            {
                // The selection is cleared only when a row matches, so an unknown d1 leaves the
                // current selection in place. If several rows match, the last one keeps the
                // selection.
                DataGridViewPsiValues.ClearSelection();
                item.Cells[columnName].Selected = true;
                item.DefaultCellStyle.ForeColor = SystemColors.ControlText;
            }
            else
            {
                item.DefaultCellStyle.ForeColor = SystemColors.GrayText;
            }
        }
    }

    public void RefreshSubGroup()
    {
        LoadGroupSubGroup();
    }

    private void LoadGroupSubGroup()
    {
        if (_psiValueGroup != null)
        {
            // Gathers the energy categories of all subgroups in first-seen order. An item that
            // list.Contains already finds is not added again.
            List<TextWithFilter> list = new List<TextWithFilter>();
            foreach (PsiValueSubGroup subGroup in _psiValueGroup.SubGroups.Values)
            {
                foreach (TextWithFilter item in subGroup.FilteredByEnergyCats)
                {
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
            }

            // Title format: a group with Nr 3, categories with DisplayIndex 1 and 2, and parameter
            // P gives "Title (3. 1 2 P)".
            labelGroupTitle.Text = _psiValueGroup.Title + " (" + _psiValueGroup.Nr + ".";
            foreach (TextWithFilter energyCategory in list)
            {
                labelGroupTitle.Text = labelGroupTitle.Text + " " + energyCategory.DisplayIndex;
            }

            labelGroupTitle.Text = labelGroupTitle.Text + " " + _psiValueGroup.Parameter + ")";
        }
        else
        {
            labelGroupTitle.Text = "None";
        }

        Bitmap image = MelreRel.Revit.BuildingEnergy.Properties.Resources.NoImage;
        if (_psiValueSubGroup != null && _psiValueSubGroup.ListItemLargeImage != null)
        {
            image = _psiValueSubGroup.ListItemLargeImage;
        }

        image = MelreRel.Utilities.ImageUtils.ScaleAndCenterImageToFit(image, PictureBoxGroupImage.Size.Width, PictureBoxGroupImage.Size.Height, Color.White);
        // The replaced image is this selector's own scaled copy, shown nowhere else.
        using (PictureBoxGroupImage.Image)
        {
            PictureBoxGroupImage.Image = image;
        }
        if (_psiValueSubGroup != null)
        {
            // The current column is read before DataSource replaces the rows, so it can be
            // restored on the new rows.
            string columnName = DataGridViewTextBoxColumnPsi1.Name;
            if (DataGridViewPsiValues.SelectedCells.Count > 0)
            {
                columnName = DataGridViewPsiValues.Columns[DataGridViewPsiValues.SelectedCells[0].ColumnIndex].Name;
            }

            DataTable dataTable = new DataTable("PsiValues");
            dataTable.Columns.Add("U", typeof(string));
            dataTable.Columns.Add("d1", typeof(string));
            dataTable.Columns.Add("Psi1", typeof(string));
            dataTable.Columns.Add("Psi2", typeof(string));
            dataTable.Columns.Add("Psi3", typeof(string));
            // One psi per row: Psi2 and Psi3 are hidden and the grid is narrowed to 300.
            if (_psiValueSubGroup is PsiValueSubGroupU1)
            {
                foreach (KeyValuePair<PsiValueRow, decimal> entry in ((PsiValueSubGroupU1)_psiValueSubGroup).Values)
                {
                    string title = entry.Key.Title;
                    string d1 = entry.Key.D1.ToString();
                    DataRow dataRow = dataTable.NewRow();
                    // Double spaces are collapsed and a line break is put before "(", so "Wall  A
                    // (x)" shows as "Wall A" over "(x)".
                    title = title.Replace("  ", " ");
                    title = title.Replace(" (", Environment.NewLine + "(");
                    dataRow["U"] = title;
                    dataRow["d1"] = d1;
                    // Two decimals in the current culture, e.g. 0.1 shows as "0.10".
                    dataRow["Psi1"] = string.Format("{0:0.00}", entry.Value);
                    dataTable.Rows.Add(dataRow);
                }

                DataGridViewPsiValues.Columns[DataGridViewTextBoxColumnPsi1.Name].HeaderText = Extentions.Common.EnergyParametersConstantsBE.Psi_ParameterName;
                DataGridViewPsiValues.Columns[DataGridViewTextBoxColumnPsi2.Name].Visible = false;
                DataGridViewPsiValues.Columns[DataGridViewTextBoxColumnPsi3.Name].Visible = false;
                DataGridViewPsiValues.Width = 300;
            }
            else if (_psiValueSubGroup is PsiValueSubGroupU1U2)
            {
                PsiValueSubGroupU1U2 subGroupU1U2 = (PsiValueSubGroupU1U2)_psiValueSubGroup;
                // Three psi columns are shown, so the grid is widened to 550.
                DataGridViewPsiValues.Columns[DataGridViewTextBoxColumnPsi2.Name].Visible = true;
                DataGridViewPsiValues.Columns[DataGridViewTextBoxColumnPsi3.Name].Visible = true;
                DataGridViewPsiValues.Width = 550;
                foreach (KeyValuePair<PsiValueRow, Dictionary<PsiValueColumn, decimal>> entry in subGroupU1U2.Values)
                {
                    string title = entry.Key.Title;
                    string d1 = entry.Key.D1.ToString();
                    DataRow dataRow = dataTable.NewRow();
                    title = title.Replace("  ", " ");
                    title = title.Replace(" (", Environment.NewLine + "(");
                    dataRow["U"] = title;
                    dataRow["d1"] = d1;
                    int columnNumber = 1;
                    foreach (KeyValuePair<PsiValueColumn, decimal> column in entry.Value)
                    {
                        string columnTitle = column.Key.Title;
                        // Only the first three columns, in dictionary order, are shown; any
                        // further ones are skipped. A row with fewer columns leaves the rest of
                        // its cells empty.
                        if (columnNumber <= 3)
                        {
                            columnTitle = columnTitle.Replace("  ", " ");
                            columnTitle = columnTitle.Replace(" (", Environment.NewLine + "(");
                            // Builds the target column name by replacing the trailing digit of
                            // Psi1's name, so "...Psi1" becomes "...Psi2" for column 2. Headers
                            // are rewritten for every row, so the last row's column titles win.
                            DataGridViewPsiValues.Columns[DataGridViewTextBoxColumnPsi1.Name.Substring(0, DataGridViewTextBoxColumnPsi1.Name.Length - 1) + columnNumber.ToString()].HeaderText = columnTitle;
                            dataRow["Psi" + columnNumber.ToString()] = string.Format("{0:0.00}", column.Value);
                        }

                        columnNumber++;
                    }

                    dataTable.Rows.Add(dataRow);
                }
            }

            DataGridViewPsiValues.DataSource = dataTable;
            // The remembered column is selected on the first row; SelectRowByD1 at the end moves
            // it to the d1 row.
            DataGridViewPsiValues.Rows[0].Cells[columnName].Selected = true;
        }

        // Enabled unless group and subgroup are both set and only one subgroup of the group is
        // available, which leaves nothing else to choose.
        buttonSelectType.Enabled = true;
        if (_psiValueSubGroup != null && _psiValueGroup != null)
        {
            int availableCount = 0;
            foreach (PsiValueSubGroup subGroup in _psiValueGroup.SubGroups.Values)
            {
                if (subGroup.IsAvailable)
                {
                    availableCount++;
                }
            }

            if (availableCount == 1)
            {
                buttonSelectType.Enabled = false;
            }
        }

        // The rebuild drops row colours and selection, so the d1 row is marked again here.
        SelectRowByD1(_D1);
    }

    private void ButtonSelectType_Click(object sender, EventArgs e)
    {
        if (_psiValueGroup != null)
        {
            MyImageItemBrowser myImageItemBrowser = new MyImageItemBrowser(PsiValueGroup.SubGroupsToListOfMyImageItems());
            myImageItemBrowser.Text = Ac.Mui.Localization.GetString("buttonSelectType");
            myImageItemBrowser.SelectedItem = PsiValueSubGroup;
            myImageItemBrowser.ShowDialog();
            // The dialog's SelectedItem is applied whatever the dialog result. Anything that is
            // not a PsiValueSubGroup sets the subgroup to null. Going through the property reloads
            // the view.
            PsiValueSubGroup = myImageItemBrowser.SelectedItem as PsiValueSubGroup;
            myImageItemBrowser.Dispose();
        }
    }

    private void DataGridViewPsiValues_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        if (sender is DataGridView dataGridView)
        {
            // The hidden U column's text becomes the row header, so each row is labelled with its
            // title.
            dataGridView.Rows[e.RowIndex].HeaderCell.Value = dataGridView.Rows[e.RowIndex].Cells[DataGridViewTextBoxColumnU.Name].Value;
        }
    }

    /// <summary>
    /// Keeps the selection on the d1 row. A cell on that row is remembered. A cell on any other row
    /// sends the selection back to the remembered cell, as long as that cell is still inside the
    /// grid and still on the d1 row. Setting Selected raises this event again, which then takes the
    /// first branch. Until a good cell is remembered, a selection on another row stays.
    /// </summary>
    private void DataGridViewPsiValues_SelectionChanged(object sender, EventArgs e)
    {
        if (DataGridViewPsiValues.SelectedCells.Count > 0)
        {
            if (Convert.ToDecimal(DataGridViewPsiValues.Rows[DataGridViewPsiValues.SelectedCells[0].RowIndex].Cells[DataGridViewTextBoxColumnD1.Name].Value) == _D1)
            {
                _lastGoodSelectedColumn = DataGridViewPsiValues.SelectedCells[0].ColumnIndex;
                _lastGoodSelectedRow = DataGridViewPsiValues.SelectedCells[0].RowIndex;
            }
            else if (((_lastGoodSelectedColumn >= 0) & (_lastGoodSelectedRow >= 0) && ((DataGridViewPsiValues.SelectedCells[0].RowIndex != _lastGoodSelectedRow) | (DataGridViewPsiValues.SelectedCells[0].ColumnIndex != _lastGoodSelectedColumn))) && _lastGoodSelectedRow <= DataGridViewPsiValues.Rows.Count - 1 && (_lastGoodSelectedColumn <= DataGridViewPsiValues.Columns.Count - 1 && Convert.ToDecimal(DataGridViewPsiValues.Rows[_lastGoodSelectedRow].Cells[DataGridViewTextBoxColumnD1.Name].Value) == _D1))
            {
                DataGridViewPsiValues.Rows[_lastGoodSelectedRow].Cells[_lastGoodSelectedColumn].Selected = true;
            }
        }
    }

    private void DataGridViewPsiValues_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
    }

    /// <summary>
    /// Colour is set per cell here as well, so rows keep the gray or normal text after the grid is
    /// rebound.
    /// </summary>
    private void DataGridViewPsiValues_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        if (Convert.ToDecimal(DataGridViewPsiValues.Rows[e.RowIndex].Cells[DataGridViewTextBoxColumnD1.Name].Value) == _D1)
        {
            e.CellStyle.ForeColor = SystemColors.ControlText;
        }
        else
        {
            e.CellStyle.ForeColor = SystemColors.GrayText;
        }
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                // The shown image is this control's own scaled copy, so it is disposed with the
                // control.
                PictureBoxGroupImage.Image?.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle columnUStyle = new DataGridViewCellStyle();
        Panel1 = new Panel();
        Panel2 = new Panel();
        PictureBoxGroupImage = new PictureBox();
        labelGroupTitle = new Label();
        DataGridViewPsiValues = new DataGridView();
        DataGridViewTextBoxColumnU = new DataGridViewTextBoxColumn();
        DataGridViewTextBoxColumnD1 = new DataGridViewTextBoxColumn();
        DataGridViewTextBoxColumnPsi1 = new DataGridViewTextBoxColumn();
        DataGridViewTextBoxColumnPsi2 = new DataGridViewTextBoxColumn();
        DataGridViewTextBoxColumnPsi3 = new DataGridViewTextBoxColumn();
        buttonSelectType = new Button();
        TableLayoutPanel1 = new TableLayoutPanel();
        Panel1.SuspendLayout();
        Panel2.SuspendLayout();
        ((ISupportInitialize)PictureBoxGroupImage).BeginInit();
        ((ISupportInitialize)DataGridViewPsiValues).BeginInit();
        TableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // Panel1
        // 
        Panel1.AutoSize = true;
        Panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Panel1.BackColor = Color.FromArgb(128, 160, 176);
        Panel1.Controls.Add(Panel2);
        Panel1.Location = new Point(3, 19);
        Panel1.MinimumSize = new Size(150, 150);
        Panel1.Name = "Panel1";
        Panel1.Padding = new Padding(1);
        Panel1.Size = new Size(158, 158);
        Panel1.TabIndex = 4;
        // 
        // Panel2
        // 
        Panel2.AutoSize = true;
        Panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Panel2.BackColor = Color.White;
        Panel2.Controls.Add(PictureBoxGroupImage);
        Panel2.Location = new Point(1, 1);
        Panel2.Margin = new Padding(0);
        Panel2.Name = "Panel2";
        Panel2.Padding = new Padding(3);
        Panel2.Size = new Size(156, 156);
        Panel2.TabIndex = 9;
        // 
        // PictureBoxGroupImage
        // 
        PictureBoxGroupImage.BackColor = Color.White;
        PictureBoxGroupImage.Location = new Point(3, 3);
        PictureBoxGroupImage.Margin = new Padding(0);
        PictureBoxGroupImage.Name = "PictureBoxGroupImage";
        PictureBoxGroupImage.Size = new Size(150, 150);
        PictureBoxGroupImage.SizeMode = PictureBoxSizeMode.Zoom;
        PictureBoxGroupImage.TabIndex = 2;
        PictureBoxGroupImage.TabStop = false;
        // 
        // labelGroupTitle
        // 
        labelGroupTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        labelGroupTitle.AutoSize = true;
        TableLayoutPanel1.SetColumnSpan(labelGroupTitle, 2);
        labelGroupTitle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
        labelGroupTitle.Location = new Point(3, 3);
        labelGroupTitle.Margin = new Padding(3, 3, 3, 0);
        labelGroupTitle.Name = "labelGroupTitle";
        labelGroupTitle.Size = new Size(714, 13);
        labelGroupTitle.TabIndex = 5;
        labelGroupTitle.Text = "Stogų ir sienų sandūrų ilginių šiluminių tiltelių šilumos perdavimo koeficientų Y, W/(m×K), vertės";
        labelGroupTitle.TextAlign = ContentAlignment.BottomLeft;
        // 
        // DataGridViewPsiValues
        // 
        DataGridViewPsiValues.AllowUserToAddRows = false;
        DataGridViewPsiValues.AllowUserToDeleteRows = false;
        DataGridViewPsiValues.AllowUserToResizeColumns = false;
        DataGridViewPsiValues.AllowUserToResizeRows = false;
        DataGridViewPsiValues.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        DataGridViewPsiValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        DataGridViewPsiValues.BackgroundColor = SystemColors.Window;
        columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        columnHeadersStyle.BackColor = SystemColors.Control;
        columnHeadersStyle.Font = new Font("Lucida Sans Unicode", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
        columnHeadersStyle.ForeColor = SystemColors.WindowText;
        columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
        columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
        columnHeadersStyle.WrapMode = DataGridViewTriState.True;
        DataGridViewPsiValues.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
        DataGridViewPsiValues.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DataGridViewPsiValues.Columns.AddRange(new DataGridViewColumn[] { DataGridViewTextBoxColumnU, DataGridViewTextBoxColumnD1, DataGridViewTextBoxColumnPsi1, DataGridViewTextBoxColumnPsi2, DataGridViewTextBoxColumnPsi3 });
        DataGridViewPsiValues.Location = new Point(167, 19);
        DataGridViewPsiValues.MultiSelect = false;
        DataGridViewPsiValues.Name = "DataGridViewPsiValues";
        DataGridViewPsiValues.ReadOnly = true;
        rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        rowHeadersStyle.BackColor = SystemColors.Control;
        rowHeadersStyle.Font = new Font("Lucida Sans Unicode", 8.25f);
        rowHeadersStyle.ForeColor = SystemColors.WindowText;
        rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
        rowHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
        rowHeadersStyle.WrapMode = DataGridViewTriState.True;
        DataGridViewPsiValues.RowHeadersDefaultCellStyle = rowHeadersStyle;
        DataGridViewPsiValues.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
        DataGridViewPsiValues.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DataGridViewPsiValues.SelectionMode = DataGridViewSelectionMode.CellSelect;
        DataGridViewPsiValues.Size = new Size(550, 158);
        DataGridViewPsiValues.TabIndex = 6;
        DataGridViewPsiValues.CellContentClick += DataGridViewPsiValues_CellContentClick;
        DataGridViewPsiValues.CellFormatting += DataGridViewPsiValues_CellFormatting;
        DataGridViewPsiValues.RowPrePaint += DataGridViewPsiValues_RowPrePaint;
        DataGridViewPsiValues.SelectionChanged += DataGridViewPsiValues_SelectionChanged;
        // 
        // DataGridViewTextBoxColumnU
        // 
        DataGridViewTextBoxColumnU.DataPropertyName = "U";
        columnUStyle.Font = new Font("Lucida Sans Unicode", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
        DataGridViewTextBoxColumnU.DefaultCellStyle = columnUStyle;
        DataGridViewTextBoxColumnU.HeaderText = "U";
        DataGridViewTextBoxColumnU.Name = "DataGridViewTextBoxColumnU";
        DataGridViewTextBoxColumnU.ReadOnly = true;
        DataGridViewTextBoxColumnU.Visible = false;
        // 
        // DataGridViewTextBoxColumnD1
        // 
        DataGridViewTextBoxColumnD1.DataPropertyName = "d1";
        DataGridViewTextBoxColumnD1.HeaderText = "d1";
        DataGridViewTextBoxColumnD1.Name = "DataGridViewTextBoxColumnD1";
        DataGridViewTextBoxColumnD1.ReadOnly = true;
        DataGridViewTextBoxColumnD1.Visible = false;
        // 
        // DataGridViewTextBoxColumnPsi1
        // 
        DataGridViewTextBoxColumnPsi1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        DataGridViewTextBoxColumnPsi1.DataPropertyName = "Psi1";
        DataGridViewTextBoxColumnPsi1.HeaderText = "Psi1";
        DataGridViewTextBoxColumnPsi1.Name = "DataGridViewTextBoxColumnPsi1";
        DataGridViewTextBoxColumnPsi1.ReadOnly = true;
        DataGridViewTextBoxColumnPsi1.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // DataGridViewTextBoxColumnPsi2
        // 
        DataGridViewTextBoxColumnPsi2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        DataGridViewTextBoxColumnPsi2.DataPropertyName = "Psi2";
        DataGridViewTextBoxColumnPsi2.HeaderText = "Psi2";
        DataGridViewTextBoxColumnPsi2.Name = "DataGridViewTextBoxColumnPsi2";
        DataGridViewTextBoxColumnPsi2.ReadOnly = true;
        DataGridViewTextBoxColumnPsi2.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // DataGridViewTextBoxColumnPsi3
        // 
        DataGridViewTextBoxColumnPsi3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        DataGridViewTextBoxColumnPsi3.DataPropertyName = "Psi3";
        DataGridViewTextBoxColumnPsi3.HeaderText = "Psi3";
        DataGridViewTextBoxColumnPsi3.Name = "DataGridViewTextBoxColumnPsi3";
        DataGridViewTextBoxColumnPsi3.ReadOnly = true;
        DataGridViewTextBoxColumnPsi3.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // buttonSelectType
        // 
        buttonSelectType.Anchor = AnchorStyles.Top;
        buttonSelectType.Location = new Point(20, 183);
        buttonSelectType.Name = "buttonSelectType";
        buttonSelectType.Size = new Size(124, 23);
        buttonSelectType.TabIndex = 7;
        buttonSelectType.Text = "Select type...";
        buttonSelectType.UseVisualStyleBackColor = true;
        buttonSelectType.Click += ButtonSelectType_Click;
        // 
        // TableLayoutPanel1
        // 
        TableLayoutPanel1.AutoSize = true;
        TableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        TableLayoutPanel1.ColumnCount = 2;
        TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        TableLayoutPanel1.Controls.Add(labelGroupTitle, 0, 0);
        TableLayoutPanel1.Controls.Add(buttonSelectType, 0, 2);
        TableLayoutPanel1.Controls.Add(Panel1, 0, 1);
        TableLayoutPanel1.Controls.Add(DataGridViewPsiValues, 1, 1);
        TableLayoutPanel1.Dock = DockStyle.Fill;
        TableLayoutPanel1.Location = new Point(0, 0);
        TableLayoutPanel1.Name = "TableLayoutPanel1";
        TableLayoutPanel1.RowCount = 3;
        TableLayoutPanel1.RowStyles.Add(new RowStyle());
        TableLayoutPanel1.RowStyles.Add(new RowStyle());
        TableLayoutPanel1.RowStyles.Add(new RowStyle());
        TableLayoutPanel1.Size = new Size(720, 209);
        TableLayoutPanel1.TabIndex = 8;
        // 
        // PsiValueSelector
        // 
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Controls.Add(TableLayoutPanel1);
        Name = "PsiValueSelector";
        Size = new Size(720, 209);
        Panel1.ResumeLayout(false);
        Panel1.PerformLayout();
        Panel2.ResumeLayout(false);
        ((ISupportInitialize)PictureBoxGroupImage).EndInit();
        ((ISupportInitialize)DataGridViewPsiValues).EndInit();
        TableLayoutPanel1.ResumeLayout(false);
        TableLayoutPanel1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
