/*
 * Modal editor. Selecting a caption refills the grid through ShowEntry, and OK commits the open
 * cell before closing, so the caller reads Values after ShowDialog returns OK.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common.Controls;

namespace MelreRel.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// The editor of NormativeData.ManageData: the data rows to choose from (listBoxData), the
    /// chosen row's values (dataGridViewValues: Parameter, Value editable, Current value in the
    /// project), OK (buttonOK) and Cancel (buttonCancel). Values are in display units.
    /// </summary>
    public class FormNormativeData : Form
    {
        /// <summary>
        /// ShowEntry indexes this list with the list box's SelectedIndex, so the two must keep the
        /// same order and count.
        /// </summary>
        private readonly List<KeyValuePair<string, DataRow>> _entries;
        /// <summary>
        /// Its parameters, looked up by column name, fill the Current column.
        /// </summary>
        private readonly Element _projectInfo;

        private ListBox listBoxData;
        private DataGridView dataGridViewValues;
        private Button buttonOK;
        private Button buttonCancel;

        public FormNormativeData(string title, List<KeyValuePair<string, DataRow>> entries, Element projectInfo)
        {
            _entries = entries;
            _projectInfo = projectInfo;
            InitializeComponent();
            Text = title;
            listBoxData.Items.AddRange(entries.Select(e => (object)e.Key).ToArray());
            // Subscribed before the first selection so that setting SelectedIndex to 0 already
            // fills the grid.
            listBoxData.SelectedIndexChanged += (s, e) => ShowEntry();
            if (listBoxData.Items.Count > 0) listBoxData.SelectedIndex = 0;
        }

        /// <summary>Parameter name and value text of every grid row, as the user left them.</summary>
        public List<KeyValuePair<string, string>> Values
        {
            get
            {
                return dataGridViewValues.Rows.Cast<DataGridViewRow>()
                    .Select(r => new KeyValuePair<string, string>((string)r.Cells["Parameter"].Value, System.Convert.ToString(r.Cells["Value"].Value) ?? ""))
                    .ToList();
            }
        }

        private void ShowEntry()
        {
            dataGridViewValues.Rows.Clear();
            if (listBoxData.SelectedIndex < 0) return;
            DataRow row = _entries[listBoxData.SelectedIndex].Value;
            // Starts at 1 because column 0 names the row; every other column is a parameter.
            for (int i = 1; i < row.Table.Columns.Count; i++)
            {
                string name = row.Table.Columns[i].ColumnName;
                // DBNull cells become empty text, which ManageData skips when writing values back.
                string value = row.IsNull(i) ? "" : System.Convert.ToString(row[i], CultureInfo.InvariantCulture);
                dataGridViewValues.Rows.Add(name, value, DataReaderData.GetDisplayValue(ParameterUtilsAc.GetParameter(_projectInfo, name)));
            }
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Commits a cell still in edit mode; without it the last typed value would be missing
            // from Values.
            dataGridViewValues.EndEdit();
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            listBoxData = new ListBox();
            dataGridViewValues = new DataGridView();
            buttonOK = new Button();
            buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)dataGridViewValues).BeginInit();
            SuspendLayout();

            listBoxData.Name = "listBoxData";
            listBoxData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            listBoxData.SetBounds(12, 12, 220, 380);

            dataGridViewValues.Name = "dataGridViewValues";
            dataGridViewValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridViewValues.SetBounds(240, 12, 420, 380);
            dataGridViewValues.AllowUserToAddRows = false;
            dataGridViewValues.AllowUserToDeleteRows = false;
            dataGridViewValues.RowHeadersVisible = false;
            dataGridViewValues.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewValues.Columns.Add("Parameter", "Parameter");
            dataGridViewValues.Columns.Add("Value", "Value");
            dataGridViewValues.Columns.Add("Current", "Current");
            dataGridViewValues.Columns["Parameter"].ReadOnly = true;
            dataGridViewValues.Columns["Current"].ReadOnly = true;

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.SetBounds(504, 402, 75, 25);
            buttonOK.Click += buttonOK_Click;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.SetBounds(585, 402, 75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Name = "FormNormativeData";
            ClientSize = new System.Drawing.Size(672, 439);
            Controls.Add(listBoxData);
            Controls.Add(dataGridViewValues);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)dataGridViewValues).EndInit();
            ResumeLayout(false);
        }
    }
}
