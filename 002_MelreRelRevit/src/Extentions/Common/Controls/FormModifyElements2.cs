using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementUtils;
using MelreRel.Global;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelreRel.Revit.Extentions.Common.Interfaces;
using MelreRel.Revit.Extentions.Utilities;
using Group = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.Group;
using ElementFilter = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The Modify2 element editor: a grid (elementBrowser.bidBrowser.gridElements) with a row for
    /// each element and a column for each selected parameter. An edited cell sets the parameter at
    /// once, inside the caller's transaction; the form opens none. buttonOK closes with OK,
    /// buttonCancel with Cancel, buttonPickElement with ExitCode = PickElementFromDocument (the
    /// caller picks an element and shows the form again), buttonColumns chooses the columns.
    /// </summary>
    public class FormModifyElements2 : Form
    {
        public ElementBrowserModify2 elementBrowser;
        public FlowLayoutPanel panelButtons;
        public Button buttonOK;
        public Button buttonCancel;
        public Button buttonPickElement;
        public Button buttonColumns;

        private readonly bool _allowEdit;
        private UIApplication _uiApp;
        private string _parametersFileName;
        private HashSet<ElementId> _categories = new HashSet<ElementId>();
        private List<Element> _elements = new List<Element>();
        private List<Field> _fields = new List<Field>();
        private ElementFilterSelected _filterSelected = new ElementFilterSelected();
        private bool _pickPending;

        /// <summary>allowEdit: whether the cells can be edited.</summary>
        public FormModifyElements2(bool allowEdit)
        {
            _allowEdit = allowEdit;
            InitializeComponent();
        }

        /// <summary>The add-in's library; given to a controller that has none.</summary>
        public string LibraryLocation { get; set; }

        public string BidLibraryLocation { get; set; }

        /// <summary>The categories (BuiltInCategory values) the editor works on; null for any.</summary>
        public HashSet<long> CategoryIds { get; set; }

        public MultiConfigurationController2 FormMultiConfigurationController { get; set; }

        /// <summary>The controller; without one the form uses a plain ElementInfoControlerModify2.</summary>
        public ElementInfoControlerModify2 FormController { get; set; }

        /// <summary>Why the form closed beyond its DialogResult; Nothing unless a button or controller sets it.</summary>
        public FormExitCodes ExitCode { get; set; }

        /// <summary>
        /// Loads the elements and the configuration, hands the browser to the controller and shows
        /// the form. Cancel without showing when the controller gives no configuration (the user
        /// cancelled the category choice, or the message it gives is shown).
        /// </summary>
        public DialogResult ShowDialog(UIApplication uiApp)
        {
            _uiApp = uiApp;
            elementBrowser.uiApp = uiApp;
            if (elementBrowser.BidLibraryLocation == null)
                elementBrowser.BidLibraryLocation = BidLibraryLocation;
            if (FormController == null)
                FormController = new ElementInfoControlerModify2();
            if (FormController.LibraryLocation == null)
                FormController.LibraryLocation = LibraryLocation;

            if (!LoadConfiguration())
            {
                DialogResult = DialogResult.Cancel;
                return DialogResult;
            }
            LoadGrid();

            if (FormController is IModifyElementsController2 controller)
                controller.InitController(ref elementBrowser);

            return ShowDialog();
        }

        /// <summary>
        /// The elements come from the selection when the sort/filter settings say so (without
        /// settings: when something is selected), otherwise every element of the categories the
        /// controller settles on. The columns are the configuration kept under the
        /// multi-configuration key, else the controller's defaults, else every parameter.
        /// </summary>
        private bool LoadConfiguration()
        {
            UIDocument uiDoc = _uiApp.ActiveUIDocument;
            List<Element> selected = SelectionUtils.GetSelectionElements(uiDoc).Where(InCategoryIds).ToList();
            SortFilterController2 sortFilter = FormMultiConfigurationController?.SortFilterController;
            bool fromSelection = sortFilter != null ? sortFilter.FromSelection : selected.Count > 0;

            _categories = new HashSet<ElementId>(selected.Select(e => e.Category.Id));
            string categoriesName = "";
            string message = "";
            _parametersFileName = FormController.GetCategorySelectedParameterXmlFile(_categories, selected, ref categoriesName, ref message, _uiApp, CategoryIds);
            if (_parametersFileName == null)
            {
                if (!string.IsNullOrEmpty(message))
                    MessageBoxUtilities.ShowText(message, MessageBoxIcon.Warning);
                return false;
            }
            FormController.selectedParametersFileName = _parametersFileName;
            FormController.groupingFileName = "grouping_" + _parametersFileName;

            if (fromSelection)
                _elements = selected.Where(InCategories).ToList();
            else
                _elements = new FilteredElementCollector(uiDoc.Document).WhereElementIsNotElementType().Where(InCategories).ToList();

            ElementFilter filter;
            ElementFilterSelected filterSelected;
            if (FormMultiConfigurationController == null ||
                !FormMultiConfigurationController.TryGetConfiguration(_parametersFileName, out filter, out filterSelected))
            {
                filter = new ElementFilter { GroupingFileName = FormController.groupingFileName };
                filterSelected = null;
                FormController.SetDefaultSelectedParameters(new Group { Name = categoriesName }, ref filter);
                FormController.SetDefaultFilterSelected(filter, ref filterSelected);
            }
            if (FormMultiConfigurationController != null)
                FormMultiConfigurationController.IsLoaded = true;

            _fields = filter?.Fields ?? new List<Field>();
            if (_fields.Count == 0)
                _fields = GetParameterNames().Select(n => new Field { Name = n }).ToList();
            _filterSelected = filterSelected ?? new ElementFilterSelected();
            return true;
        }

        /// <summary>
        /// Rows ordered by the grouping fields, then by the sort kept under the sort/filter key (a
        /// parameter column), then by id.
        /// </summary>
        private void LoadGrid()
        {
            IOrderedEnumerable<Element> rows = _elements.OrderBy(e => 0);
            foreach (string name in _filterSelected.GroupingFields)
                rows = rows.ThenBy(e => Convert.ToString(BidBrowserModify2.GetCellValue(e.LookupParameter(name))));

            SortFilterController2 sortFilter = FormMultiConfigurationController?.SortFilterController;
            string sortColumn = sortFilter?.SortColumn;
            bool sorted = sortColumn != null && _fields.Any(f => f.Name == sortColumn);
            if (sorted)
            {
                Comparer<object> comparer = Comparer<object>.Create(CompareValues);
                rows = sortFilter.SortDescending
                    ? rows.ThenByDescending(e => BidBrowserModify2.GetCellValue(e.LookupParameter(sortColumn)), comparer)
                    : rows.ThenBy(e => BidBrowserModify2.GetCellValue(e.LookupParameter(sortColumn)), comparer);
            }
            elementBrowser.bidBrowser.LoadData(rows.ThenBy(e => e.Id.Value).ToList(), _fields, _allowEdit);
            if (sorted)
                elementBrowser.bidBrowser.gridElements.Columns[sortColumn].HeaderCell.SortGlyphDirection = sortFilter.SortDescending ? SortOrder.Descending : SortOrder.Ascending;
        }

        /// <summary>Empty values first; values of one type by their own order, others as text.</summary>
        private static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            if (a.GetType() == b.GetType() && a is IComparable comparable)
                return comparable.CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }

        private List<string> GetParameterNames()
        {
            return _elements.SelectMany(e => e.Parameters.Cast<Parameter>()).Select(p => p.Definition.Name).Distinct().OrderBy(n => n).ToList();
        }

        private bool InCategoryIds(Element element)
        {
            return element.Category != null && (CategoryIds == null || CategoryIds.Contains(element.Category.Id.Value));
        }

        private bool InCategories(Element element)
        {
            return element.Category != null && _categories.Contains(element.Category.Id);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ExitCode = FormExitCodes.Ok;
        }

        private void buttonPickElement_Click(object sender, EventArgs e)
        {
            ExitCode = FormExitCodes.PickElementFromDocument;
            _pickPending = true;
            Close();
        }

        private void buttonColumns_Click(object sender, EventArgs e)
        {
            using (FormSelectParameters form = new FormSelectParameters(GetParameterNames(), _fields.Select(f => f.Name), null))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                _fields = form.SelectedParameters
                    .Select(n => _fields.FirstOrDefault(f => f.Name == n) ?? new Field { Name = n })
                    .ToList();
            }
            FormMultiConfigurationController?.SetConfiguration(_parametersFileName, new ElementFilter { Fields = _fields }, _filterSelected);
            LoadGrid();
        }

        /// <summary>
        /// Shown again after a pick: the picked (now selected) elements are selected in the grid;
        /// one of the editor's categories that is not listed yet gets a row.
        /// </summary>
        private void FormModifyElements2_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible || !_pickPending || _uiApp == null)
                return;
            _pickPending = false;
            List<Element> picked = SelectionUtils.GetSelectionElements(_uiApp.ActiveUIDocument);
            List<Element> added = picked.Where(p => InCategories(p) && !_elements.Contains(p)).ToList();
            if (added.Count > 0)
            {
                _elements.AddRange(added);
                LoadGrid();
            }
            elementBrowser.bidBrowser.SelectElements(picked.Select(p => p.Id).ToList());
        }

        private void FormModifyElements2_FormClosing(object sender, FormClosingEventArgs e)
        {
            SortFilterController2 sortFilter = FormMultiConfigurationController?.SortFilterController;
            DataGridView grid = elementBrowser.bidBrowser.gridElements;
            if (sortFilter != null && grid.SortedColumn != null)
            {
                sortFilter.SortColumn = grid.SortedColumn.Name;
                sortFilter.SortDescending = grid.SortOrder == SortOrder.Descending;
            }
        }

        private void InitializeComponent()
        {
            elementBrowser = new ElementBrowserModify2();
            panelButtons = new FlowLayoutPanel();
            buttonOK = new Button();
            buttonCancel = new Button();
            buttonPickElement = new Button();
            buttonColumns = new Button();
            SuspendLayout();

            elementBrowser.Dock = DockStyle.Fill;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Size = new System.Drawing.Size(90, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Ac.Mui.Localization.GetString("buttonOK", "OK");
            buttonOK.Size = new System.Drawing.Size(90, 25);
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Click += buttonOK_Click;

            buttonPickElement.Name = "buttonPickElement";
            buttonPickElement.Text = Ac.Mui.Localization.GetString("buttonPickElement", "Pick element");
            buttonPickElement.AutoSize = true;
            buttonPickElement.Click += buttonPickElement_Click;

            buttonColumns.Name = "buttonColumns";
            buttonColumns.Text = "Columns...";
            buttonColumns.AutoSize = true;
            buttonColumns.Click += buttonColumns_Click;

            panelButtons.Name = "panelButtons";
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            panelButtons.AutoSize = true;
            panelButtons.Padding = new Padding(6);
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);
            panelButtons.Controls.Add(buttonPickElement);
            panelButtons.Controls.Add(buttonColumns);

            Name = "FormModifyElements2";
            ClientSize = new System.Drawing.Size(900, 500);
            Controls.Add(elementBrowser);
            Controls.Add(panelButtons);
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            VisibleChanged += FormModifyElements2_VisibleChanged;
            FormClosing += FormModifyElements2_FormClosing;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
