using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common.Normatives;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;

namespace MelreRel.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>Where GeneralParameterCreatorForm reads its data.</summary>
    public class DataReaderOptions
    {
        /// <summary>
        /// The data is for Project Information: only its parameters are listed, and the rows of
        /// the data files are filtered to the project (DataReaderData).
        /// </summary>
        public bool UseProjectInfoFilter { get; set; }

        /// <summary>The library (LIB); the project's calculation standard is taken from it.</summary>
        public string LibraryDirectory { get; set; }

        /// <summary>A data file whose first row is chosen when the dialog opens; null for none.</summary>
        public string InitialFilePath { get; set; }
    }

    /// <summary>
    /// Lists the parameters the project's calculation standard defines (TransmitionBuiltInParameters;
    /// results, group AnalysisResults, are left out) with a value to set (display units) and the project's current value. Values can be taken
    /// from a row of the standard's PD_/CP_ files (comboBoxData) or typed. The value cells of the
    /// parameters to configure (missing in the project, or without value) are yellow. OK
    /// (buttonOK) creates the missing parameters and writes the values to Project Information;
    /// Cancel (buttonCancel) changes nothing. Grid: dataGridViewParameters (Parameter, Value,
    /// Current). Needs an open transaction.
    /// </summary>
    public class GeneralParameterCreatorForm : Form
    {
        private readonly UIApplication _uiApp;
        private readonly Document _document;
        private readonly bool _createMissingParameters;
        private readonly List<KeyValuePair<string, DataRow>> _entries = new List<KeyValuePair<string, DataRow>>();
        private ParameterDefinitions _definitions;
        private string _standardDirectory;

        private ComboBox comboBoxData;
        private DataGridView dataGridViewParameters;
        private Button buttonOpenFile;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>createMissingParameters: OK creates the listed parameters the project lacks.</summary>
        public GeneralParameterCreatorForm(UIApplication uiApp, string title, bool createMissingParameters)
        {
            _uiApp = uiApp;
            _document = uiApp.ActiveUIDocument.Document;
            _createMissingParameters = createMissingParameters;
            InitializeComponent();
            Text = title;
        }

        /// <summary>Hides the button that opens a data file from outside the library.</summary>
        public bool DisableButtons { get; set; }

        /// <summary>OK writes only the yellow rows (parameters to configure); others stay as they are.</summary>
        public bool InsertOnlyYellowFieldsToConfigure { get; set; }

        /// <summary>Shows the parameters' descriptions as tool tips.</summary>
        public bool CreateParametersToolTips { get; set; }

        public DataReaderOptions dataReader { get; } = new DataReaderOptions();

        /// <summary>Cancel without showing when no standard is chosen or it has no definitions.</summary>
        public new DialogResult ShowDialog()
        {
            if (!LoadData()) return DialogResult.Cancel;
            if (base.ShowDialog() != DialogResult.OK) return DialogResult.Cancel;
            Apply();
            return DialogResult.OK;
        }

        private bool LoadData()
        {
            string root = CalculationStandard.GetNormativeLibraryPath(dataReader.LibraryDirectory);
            _standardDirectory = CalculationStandard.GetDirectory(_document, root, true, true, false);
            if (_standardDirectory == null) return false;
            _definitions = ParameterDefinitions.DeserializeXml(_uiApp, _standardDirectory, "TransmitionBuiltInParameters.xml", "TransmitionBuiltInParameters.txt");
            if (_definitions == null) return false;

            buttonOpenFile.Visible = !DisableButtons;
            comboBoxData.Items.Add("");
            foreach (string file in System.IO.Directory.GetFiles(_standardDirectory, NormativeData.SearchPattern).OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(file);
                if (name.StartsWith("PD_", StringComparison.Ordinal) || name.StartsWith(NormativeData.CP_FileNamePrefix, StringComparison.Ordinal))
                    AddEntries(file);
            }
            if (dataReader.InitialFilePath != null && !_entries.Any(e => e.Value.Table.TableName == Path.GetFileNameWithoutExtension(dataReader.InitialFilePath)))
                AddEntries(dataReader.InitialFilePath);

            foreach (ParameterDefinition pd in _definitions.Parameters)
            {
                bool onProject = pd.Categories.Any(c => c.Id == (long)BuiltInCategory.OST_ProjectInformation);
                if ((dataReader.UseProjectInfoFilter && !onProject) || pd.Group == "AnalysisResults") continue;

                Parameter parameter = onProject ? ParameterUtilsAc.GetParameter(_document.ProjectInformation, pd.Name) : null;
                int index = dataGridViewParameters.Rows.Add(pd.Name, "", DataReaderData.GetDisplayValue(parameter));
                DataGridViewRow row = dataGridViewParameters.Rows[index];
                row.Tag = pd;
                row.Cells["Value"].ReadOnly = !onProject;
                if (onProject ? parameter == null || !parameter.HasValue : !ParameterDefinitions.IsBound(_document, pd))
                    row.Cells["Value"].Style.BackColor = Color.Yellow;
                if (CreateParametersToolTips)
                    row.Cells["Parameter"].ToolTipText = pd.Comments;
            }

            int initial = dataReader.InitialFilePath == null ? -1
                : _entries.FindIndex(e => e.Value.Table.TableName == Path.GetFileNameWithoutExtension(dataReader.InitialFilePath));
            comboBoxData.SelectedIndex = initial + 1;
            return true;
        }

        private void AddEntries(string file)
        {
            string prefix = Path.GetFileName(file).StartsWith("PD_", StringComparison.Ordinal) ? "PD_" : NormativeData.CP_FileNamePrefix;
            foreach (KeyValuePair<string, DataRow> entry in NormativeData.ReadEntries(_document, file, prefix, dataReader.UseProjectInfoFilter ? _document : null))
            {
                _entries.Add(entry);
                comboBoxData.Items.Add(entry.Key);
            }
        }

        /// <summary>Fills the value cells from the chosen data row (cells of parameters it does not hold are left).</summary>
        private void comboBoxData_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxData.SelectedIndex < 1) return;
            DataRow data = _entries[comboBoxData.SelectedIndex - 1].Value;
            foreach (DataGridViewRow row in dataGridViewParameters.Rows)
            {
                string name = ((ParameterDefinition)row.Tag).Name;
                if (!row.Cells["Value"].ReadOnly && data.Table.Columns.Contains(name))
                    row.Cells["Value"].Value = data.IsNull(name) ? "" : Convert.ToString(data[name], CultureInfo.InvariantCulture);
            }
        }

        private void buttonOpenFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "*.txt|*.txt", InitialDirectory = _standardDirectory })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                int first = _entries.Count;
                AddEntries(dialog.FileName);
                if (_entries.Count > first) comboBoxData.SelectedIndex = first + 1;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            dataGridViewParameters.EndEdit();
            DialogResult = DialogResult.OK;
        }

        /// <summary>Creates the missing parameters and writes the values of the rows to apply.</summary>
        private void Apply()
        {
            List<DataGridViewRow> rows = dataGridViewParameters.Rows.Cast<DataGridViewRow>()
                .Where(r => !InsertOnlyYellowFieldsToConfigure || r.Cells["Value"].Style.BackColor == Color.Yellow)
                .ToList();

            if (_createMissingParameters)
                _definitions.CreateParameters(rows.Select(r => (ParameterDefinition)r.Tag).Where(pd => !ParameterDefinitions.IsBound(_document, pd)).ToList());

            foreach (DataGridViewRow row in rows)
            {
                string value = Convert.ToString(row.Cells["Value"].Value) ?? "";
                if (!row.Cells["Value"].ReadOnly && value.Length > 0)
                    DataReaderData.SetDisplayValue(ParameterUtilsAc.GetParameter(_document.ProjectInformation, ((ParameterDefinition)row.Tag).Name), value);
            }
        }

        private void InitializeComponent()
        {
            comboBoxData = new ComboBox();
            dataGridViewParameters = new DataGridView();
            buttonOpenFile = new Button();
            buttonOK = new Button();
            buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)dataGridViewParameters).BeginInit();
            SuspendLayout();

            comboBoxData.Name = "comboBoxData";
            comboBoxData.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxData.SetBounds(12, 12, 480, 21);
            comboBoxData.SelectedIndexChanged += comboBoxData_SelectedIndexChanged;

            buttonOpenFile.Name = "buttonOpenFile";
            buttonOpenFile.Text = "...";
            buttonOpenFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonOpenFile.SetBounds(498, 11, 30, 23);
            buttonOpenFile.Click += buttonOpenFile_Click;

            dataGridViewParameters.Name = "dataGridViewParameters";
            dataGridViewParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridViewParameters.SetBounds(12, 42, 516, 390);
            dataGridViewParameters.AllowUserToAddRows = false;
            dataGridViewParameters.AllowUserToDeleteRows = false;
            dataGridViewParameters.RowHeadersVisible = false;
            dataGridViewParameters.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewParameters.Columns.Add("Parameter", "Parameter");
            dataGridViewParameters.Columns.Add("Value", "Value");
            dataGridViewParameters.Columns.Add("Current", "Current");
            dataGridViewParameters.Columns["Parameter"].ReadOnly = true;
            dataGridViewParameters.Columns["Current"].ReadOnly = true;

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.SetBounds(372, 442, 75, 25);
            buttonOK.Click += buttonOK_Click;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.SetBounds(453, 442, 75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Name = "GeneralParameterCreatorForm";
            ClientSize = new Size(540, 479);
            Controls.Add(comboBoxData);
            Controls.Add(buttonOpenFile);
            Controls.Add(dataGridViewParameters);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)dataGridViewParameters).EndInit();
            ResumeLayout(false);
        }
    }
}
