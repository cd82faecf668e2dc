using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using MelreRel.Revit.UnitUtilities;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The grid of the Modify2 element browser (gridElements): one row per element (its
    /// ElementInfoCS in Row.Tag), the columns colId and colElement, then one column per parameter
    /// named after the parameter. Values are shown in display units; an edited cell sets the
    /// parameter at once, so the caller must have a transaction open. The grid's context menu is
    /// cmGrid (= GridContextMenu); btGeneric1 is a spare button, hidden until a controller uses it.
    /// </summary>
    public class BidBrowserModify2 : UserControl
    {
        public const string IdColumnName = "colId";
        public const string ElementColumnName = "colElement";

        public DataGridView gridElements;
        public ContextMenuStrip cmGrid;
        public ToolStripMenuItem miShowElement;
        public ToolStripSeparator miSeparator;
        public FlowLayoutPanel panelTools;
        public Button btGeneric1;

        private ParameterDataManager _parameterData;
        private bool _loading;

        public BidBrowserModify2()
        {
            InitializeComponent();
        }

        public UIApplication uiApp { get; set; }

        public ContextMenuStrip GridContextMenu
        {
            get { return cmGrid; }
        }

        /// <summary>Tooltips of the parameter cells; applied to the rows already loaded.</summary>
        public ParameterDataManager ParameterData
        {
            set
            {
                _parameterData = value;
                SetToolTips();
            }
        }

        /// <summary>Every element of the grid, in row order.</summary>
        public List<ElementInfoCS> Elements
        {
            get { return gridElements.Rows.Cast<DataGridViewRow>().Select(r => r.Tag).OfType<ElementInfoCS>().ToList(); }
        }

        /// <summary>
        /// Fills the grid: a row for each element, a column for each field. Cells of parameters an
        /// element lacks, read-only parameters and element ids cannot be edited, nor any cell when
        /// allowEdit is false.
        /// </summary>
        public void LoadData(List<Element> elements, List<Field> fields, bool allowEdit)
        {
            _loading = true;
            gridElements.Rows.Clear();
            gridElements.Columns.Clear();
            gridElements.Columns.Add(IdColumnName, "Id");
            gridElements.Columns.Add(ElementColumnName, "Element");
            gridElements.Columns[IdColumnName].ReadOnly = true;
            gridElements.Columns[ElementColumnName].ReadOnly = true;
            foreach (Field field in fields.Where(f => !string.IsNullOrEmpty(f.Name)).GroupBy(f => f.Name).Select(g => g.First()))
            {
                string header = string.IsNullOrEmpty(field.mlCode) ? field.Name : Ac.Mui.Localization.GetString(field.mlCode, field.Name);
                gridElements.Columns.Add(field.Name, header);
            }

            foreach (Element element in elements)
            {
                DataGridViewRow row = gridElements.Rows[gridElements.Rows.Add()];
                ElementInfoCS info = new ElementInfoCS(element, true);
                row.Tag = info;
                row.Cells[IdColumnName].Value = element.Id.Value;
                row.Cells[ElementColumnName].Value = string.IsNullOrEmpty(element.Name) ? info.Category : info.Category + " : " + element.Name;
                for (int i = 2; i < gridElements.Columns.Count; i++)
                {
                    DataGridViewCell cell = row.Cells[i];
                    Parameter parameter = element.LookupParameter(gridElements.Columns[i].Name);
                    cell.Value = GetCellValue(parameter);
                    cell.ReadOnly = !allowEdit || !CanSet(parameter);
                    if (parameter == null)
                        cell.Style.BackColor = SystemColors.Control;
                }
            }
            _loading = false;
            SetToolTips();
        }

        /// <summary>The elements of the rows that hold a selected cell, in row order.</summary>
        public List<ElementInfoCS> GetSelectedElementInfoCSList()
        {
            return gridElements.SelectedCells.Cast<DataGridViewCell>()
                .Select(c => c.OwningRow).Distinct().OrderBy(r => r.Index)
                .Select(r => r.Tag).OfType<ElementInfoCS>().ToList();
        }

        /// <summary>The columns that hold a selected cell, in display order.</summary>
        public List<DataGridViewColumn> GetSelectedColumns()
        {
            return gridElements.SelectedCells.Cast<DataGridViewCell>()
                .Select(c => c.OwningColumn).Distinct().OrderBy(c => c.DisplayIndex).ToList();
        }

        /// <summary>Selects the first cell of the rows of these elements; other cells are unselected.</summary>
        public void SelectElements(ICollection<ElementId> ids)
        {
            gridElements.ClearSelection();
            foreach (DataGridViewRow row in gridElements.Rows)
            {
                if (row.Tag is ElementInfoCS info && ids.Contains(info.Id))
                {
                    row.Cells[0].Selected = true;
                }
            }
        }

        /// <summary>The parameter's value as the grid shows it: display units for numbers; null when unset.</summary>
        public static object GetCellValue(Parameter parameter)
        {
            if (parameter == null || !parameter.HasValue)
                return null;
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return Math.Round(UnitsFromApiConversionExtensionMethods.To_Parameter_Dut(parameter.AsDouble(), parameter), 6);
                case StorageType.Integer:
                    return parameter.AsInteger();
                case StorageType.String:
                    return parameter.AsString();
                default:
                    return parameter.AsValueString();
            }
        }

        /// <summary>
        /// Sets the parameter from a value typed in the grid (numbers in display units and the
        /// current culture); false when the text does not fit the parameter or the host refuses it.
        /// </summary>
        public static bool SetCellValue(Parameter parameter, object value)
        {
            if (!CanSet(parameter))
                return false;
            string text = (Convert.ToString(value, CultureInfo.CurrentCulture) ?? "").Trim();
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    return parameter.Set(text);
                case StorageType.Integer:
                    int integer;
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out integer) && parameter.Set(integer);
                case StorageType.Double:
                    double number;
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number) &&
                        parameter.Set(UnitsToApiConversionExtensionMethods.Parameter_DUT_ToApi(number, parameter));
            }
            return false;
        }

        private static bool CanSet(Parameter parameter)
        {
            return parameter != null && !parameter.IsReadOnly &&
                (parameter.StorageType == StorageType.Double || parameter.StorageType == StorageType.Integer || parameter.StorageType == StorageType.String);
        }

        private void SetToolTips()
        {
            if (_parameterData == null)
                return;
            foreach (DataGridViewRow row in gridElements.Rows)
            {
                ElementInfoCS info = row.Tag as ElementInfoCS;
                Category category = info?.Element.Category;
                if (category == null)
                    continue;
                string categoryName = ((BuiltInCategory)category.Id.Value).ToString();
                for (int i = 2; i < gridElements.Columns.Count; i++)
                    row.Cells[i].ToolTipText = _parameterData.GetToolTip(gridElements.Columns[i].Name, categoryName);
            }
        }

        private void gridElements_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_loading || e.RowIndex < 0 || e.ColumnIndex < 2)
                return;
            DataGridViewRow row = gridElements.Rows[e.RowIndex];
            ElementInfoCS info = row.Tag as ElementInfoCS;
            if (info == null)
                return;

            Parameter parameter = info.Element.LookupParameter(gridElements.Columns[e.ColumnIndex].Name);
            try
            {
                SetCellValue(parameter, row.Cells[e.ColumnIndex].Value);
            }
            catch (Exception)
            {
                // The host refused the value: the cell shows the parameter's value again.
            }

            // The cell shows what the parameter now holds, typed again for sorting.
            _loading = true;
            row.Cells[e.ColumnIndex].Value = GetCellValue(parameter);
            _loading = false;
        }

        private void gridElements_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click on an unselected cell selects it, so the menu works on that cell.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewCell cell = gridElements.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (!cell.Selected)
            {
                gridElements.ClearSelection();
                cell.Selected = true;
            }
        }

        private void miShowElement_Click(object sender, EventArgs e)
        {
            List<ElementId> ids = GetSelectedElementInfoCSList().Select(i => i.Id).ToList();
            if (uiApp == null || ids.Count == 0)
                return;
            uiApp.ActiveUIDocument.Selection.SetElementIds(ids);
            uiApp.ActiveUIDocument.ShowElements(ids);
        }

        private void InitializeComponent()
        {
            gridElements = new DataGridView();
            cmGrid = new ContextMenuStrip();
            miShowElement = new ToolStripMenuItem();
            miSeparator = new ToolStripSeparator();
            panelTools = new FlowLayoutPanel();
            btGeneric1 = new Button();
            SuspendLayout();

            miShowElement.Name = "miShowElement";
            miShowElement.Text = "Show in model";
            miShowElement.Click += miShowElement_Click;
            miSeparator.Name = "miSeparator";
            cmGrid.Name = "cmGrid";
            cmGrid.Items.AddRange(new ToolStripItem[] { miShowElement, miSeparator });

            gridElements.Name = "gridElements";
            gridElements.Dock = DockStyle.Fill;
            gridElements.AllowUserToAddRows = false;
            gridElements.AllowUserToDeleteRows = false;
            gridElements.SelectionMode = DataGridViewSelectionMode.CellSelect;
            gridElements.ContextMenuStrip = cmGrid;
            gridElements.CellValueChanged += gridElements_CellValueChanged;
            gridElements.CellMouseDown += gridElements_CellMouseDown;

            btGeneric1.Name = "btGeneric1";
            btGeneric1.AutoSize = true;
            btGeneric1.Visible = false;

            panelTools.Name = "panelTools";
            panelTools.Dock = DockStyle.Top;
            panelTools.AutoSize = true;
            panelTools.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelTools.Controls.Add(btGeneric1);

            Name = "bidBrowser";
            Controls.Add(gridElements);
            Controls.Add(panelTools);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
