/*
 * Shows the grouped parameter report as a modal grid. The constructor takes the settings from
 * AnalyseQuantities.LoadSettings and fills the grid; every later change rebuilds the whole grid
 * from _elements, _fields and _grouping. Cell edits are written straight to the element's
 * parameter while the transaction opened by AnalyseQuantities.Proceed is running, so the dialog
 * result decides whether they are kept. The settings button replaces the fields and the grouping,
 * saves them through SaveSettings and then rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelreRel.ElementExtentions;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;

namespace MelreRel.Revit.Extentions.BID.AnalyzeQuantities
{
    /// <summary>
    /// The report of AnalyseQuantities. gridReport holds the columns colId, colElement and one per
    /// selected parameter (named after it). With a grouping, each group starts with a row tagged
    /// "Group" (colElement: the grouping values and the element count) and ends with a row tagged
    /// "Total"; the last row, tagged "Total", sums every element. Element rows carry their
    /// ElementInfoCS in Row.Tag. Totals add the numeric (double) values in display units.
    /// buttonSettings chooses the parameters and the grouping (saved at once), buttonOK closes with
    /// OK, buttonCancel with Cancel.
    /// </summary>
    public class FormAnalyseQuantities : Form
    {
        public const string GroupRowTag = "Group";
        public const string TotalRowTag = "Total";

        public DataGridView gridReport;
        public FlowLayoutPanel panelButtons;
        public Button buttonOK;
        public Button buttonCancel;
        public Button buttonSettings;

        private readonly AnalyseQuantities _analysis;
        private readonly List<Element> _elements;
        private readonly bool _allowEdit;
        private List<Field> _fields;
        private ElementFilterSelected _grouping;
        /// <summary>
        /// True while BuildReport fills the grid, so that the CellValueChanged events raised by
        /// those writes are not sent back to the elements.
        /// </summary>
        private bool _building;

        public FormAnalyseQuantities(AnalyseQuantities analysis, List<Element> elements, bool allowEdit)
        {
            _analysis = analysis;
            _elements = elements;
            _allowEdit = allowEdit;
            // Must come before BuildReport, which writes into the gridReport created here.
            InitializeComponent();
            _analysis.LoadSettings(_elements, out _fields, out _grouping);
            BuildReport();
        }

        private void BuildReport()
        {
            _building = true;
            gridReport.Rows.Clear();
            gridReport.Columns.Clear();
            gridReport.Columns.Add(BidBrowserModify2.IdColumnName, "Id");
            gridReport.Columns.Add(BidBrowserModify2.ElementColumnName, "Element");
            // Fields that share a name give one column, and the first field's label is used. The
            // column Name is the parameter name that AddElementRow, AddRow and the edit handler
            // look up.
            foreach (Field field in _fields.GroupBy(f => f.Name).Select(g => g.First()))
                gridReport.Columns.Add(field.Name, string.IsNullOrEmpty(field.mlCode) ? field.Name : Ac.Mui.Localization.GetString(field.mlCode, field.Name));
            foreach (DataGridViewColumn column in gridReport.Columns)
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            // The Id and Element columns are never editable; parameter columns are locked cell by
            // cell in AddElementRow.
            gridReport.Columns[0].ReadOnly = true;
            gridReport.Columns[1].ReadOnly = true;

            // Without grouping fields GroupKey returns "" for every element, so there is one group
            // with no Group or Total rows of its own.
            bool grouped = _grouping.GroupingFields.Count > 0;
            // Groups are sorted by their key text as strings. With the grouping fields Level and
            // Mark, for example, a key can be "Level 1 / -", where "-" stands for an empty value.
            foreach (IGrouping<string, Element> group in _elements.GroupBy(GroupKey).OrderBy(g => g.Key))
            {
                if (grouped)
                    AddRow(GroupRowTag, group.Key + " (" + group.Count() + ")", null);
                foreach (Element element in group.OrderBy(e => e.Id.Value))
                    AddElementRow(element);
                if (grouped)
                    AddRow(TotalRowTag, "Total", group.ToList());
            }
            // The grand total is always added, with or without grouping.
            AddRow(TotalRowTag, "Total", _elements);
            _building = false;
        }

        private string GroupKey(Element element)
        {
            return string.Join(" / ", _grouping.GroupingFields.Select(name =>
            {
                string text = Convert.ToString(BidBrowserModify2.GetCellValue(element.LookupParameter(name)));
                return string.IsNullOrEmpty(text) ? "-" : text;
            }));
        }

        private void AddElementRow(Element element)
        {
            DataGridViewRow row = gridReport.Rows[gridReport.Rows.Add()];
            ElementInfoCS info = new ElementInfoCS(element, true);
            row.Tag = info;
            row.Cells[0].Value = element.Id.Value;
            row.Cells[1].Value = string.IsNullOrEmpty(element.Name) ? info.Category : info.Category + " : " + element.Name;
            for (int i = 2; i < gridReport.Columns.Count; i++)
            {
                Parameter parameter = element.LookupParameter(gridReport.Columns[i].Name);
                row.Cells[i].Value = BidBrowserModify2.GetCellValue(parameter);
                // A cell is editable only when editing is allowed, the element has the parameter,
                // and that parameter is not read-only.
                row.Cells[i].ReadOnly = !_allowEdit || parameter == null || parameter.IsReadOnly;
            }
        }

        /// <summary>A group or total row; with elements, each column holds the sum of its numeric values.</summary>
        private void AddRow(string tag, string text, List<Element> elements)
        {
            DataGridViewRow row = gridReport.Rows[gridReport.Rows.Add()];
            row.Tag = tag;
            row.ReadOnly = true;
            row.DefaultCellStyle.Font = new Font(gridReport.Font, FontStyle.Bold);
            row.DefaultCellStyle.BackColor = SystemColors.Control;
            row.Cells[1].Value = text;
            if (elements == null)
                return;
            for (int i = 2; i < gridReport.Columns.Count; i++)
            {
                // Only values that are boxed doubles are summed, so a column without any leaves
                // the total cell empty. Rounding to 6 places shows a sum of 0.1 + 0.2 as 0.3.
                List<double> values = elements.Select(e => BidBrowserModify2.GetCellValue(e.LookupParameter(gridReport.Columns[i].Name))).OfType<double>().ToList();
                if (values.Count > 0)
                    row.Cells[i].Value = Math.Round(values.Sum(), 6);
            }
        }

        private void gridReport_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex below 0 is the header, and columns 0 and 1 are Id and Element. Group and
            // Total rows carry string tags, so the cast below gives null for them.
            if (_building || e.RowIndex < 0 || e.ColumnIndex < 2)
                return;
            ElementInfoCS info = gridReport.Rows[e.RowIndex].Tag as ElementInfoCS;
            if (info == null)
                return;
            try
            {
                BidBrowserModify2.SetCellValue(info.Element.LookupParameter(gridReport.Columns[e.ColumnIndex].Name), gridReport.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
            catch (Exception)
            {
                // The host refused the value: the rebuilt report shows the parameter's value again.
            }
            // Rebuilt after the event, so the totals follow the new value.
            BeginInvoke(new Action(BuildReport));
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            // Offers the distinct parameter names found on all elements, whether or not they are
            // already selected.
            List<string> available = _elements.SelectMany(el => el.Parameters.Cast<Parameter>()).Select(p => p.Definition.Name).Distinct().ToList();
            // Only the first grouping field is offered to the dialog, and "" means no grouping.
            using (FormSelectParameters form = new FormSelectParameters(available, _fields.Select(f => f.Name), _grouping.GroupingFields.FirstOrDefault() ?? ""))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                // Names that were already selected keep their Field object and its mlCode; new
                // names get a bare Field.
                _fields = form.SelectedParameters
                    .Select(n => _fields.FirstOrDefault(f => f.Name == n) ?? new Field { Name = n })
                    .ToList();
                _grouping = new ElementFilterSelected();
                if (form.GroupBy != "")
                    _grouping.GroupingFields.Add(form.GroupBy);
            }
            // The settings files are written here, outside the element transaction, so they are
            // kept even if the report is later cancelled.
            _analysis.SaveSettings(_fields, _grouping);
            BuildReport();
        }

        private void InitializeComponent()
        {
            gridReport = new DataGridView();
            panelButtons = new FlowLayoutPanel();
            buttonOK = new Button();
            buttonCancel = new Button();
            buttonSettings = new Button();
            SuspendLayout();

            gridReport.Name = "gridReport";
            gridReport.Dock = DockStyle.Fill;
            gridReport.AllowUserToAddRows = false;
            gridReport.AllowUserToDeleteRows = false;
            gridReport.SelectionMode = DataGridViewSelectionMode.CellSelect;
            gridReport.CellValueChanged += gridReport_CellValueChanged;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Size = new Size(90, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Ac.Mui.Localization.GetString("buttonOK", "OK");
            buttonOK.Size = new Size(90, 25);
            buttonOK.DialogResult = DialogResult.OK;

            buttonSettings.Name = "buttonSettings";
            buttonSettings.Text = "Settings...";
            buttonSettings.AutoSize = true;
            buttonSettings.Click += buttonSettings_Click;

            panelButtons.Name = "panelButtons";
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            panelButtons.AutoSize = true;
            panelButtons.Padding = new Padding(6);
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);
            panelButtons.Controls.Add(buttonSettings);

            Name = "FormAnalyseQuantities";
            ClientSize = new Size(900, 500);
            Controls.Add(gridReport);
            Controls.Add(panelButtons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
