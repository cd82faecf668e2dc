/*
 * Builds a checked list of parameter names and a group-by drop-down, then reports the user's
 * choice through SelectedParameters and GroupBy. Already chosen names come first and checked, in
 * the order given; the other available names follow, unchecked and sorted. The drop-down lists
 * every name, after an empty entry that stands for no grouping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Chooses the parameters a browser or report shows (checkedListParameters) and, when asked
    /// for, the parameter its rows are grouped by (comboGroupBy, first item = no grouping). OK is
    /// buttonOK, Cancel buttonCancel.
    /// </summary>
    public class FormSelectParameters : Form
    {
        public CheckedListBox checkedListParameters;
        public Label labelGroupBy;
        public ComboBox comboGroupBy;
        public Button buttonOK;
        public Button buttonCancel;

        /// <summary>
        /// available: every parameter name that can be chosen; selected: the chosen ones, listed
        /// first and checked; groupBy: null hides the grouping choice, "" means no grouping.
        /// </summary>
        public FormSelectParameters(IEnumerable<string> available, IEnumerable<string> selected, string groupBy)
        {
            InitializeComponent();
            // Distinct keeps the first occurrence and its order, so a repeated name is listed
            // once.
            List<string> selectedNames = selected.Distinct().ToList();
            foreach (string name in selectedNames)
                checkedListParameters.Items.Add(name, true);
            // Except drops names already added, so each name appears once: available {b, a, c}
            // with selected {c} lists c (checked), a, b.
            foreach (string name in available.Except(selectedNames).Distinct().OrderBy(n => n))
                checkedListParameters.Items.Add(name, false);

            // A null groupBy hides the label and the drop-down but still fills them, so GroupBy
            // returns "" unless a name was passed.
            labelGroupBy.Visible = comboGroupBy.Visible = groupBy != null;
            comboGroupBy.Items.Add("");
            // The union also offers selected names that are missing from available.
            comboGroupBy.Items.AddRange(available.Union(selectedNames).Distinct().OrderBy(n => n).Cast<object>().ToArray());
            comboGroupBy.SelectedItem = groupBy ?? "";
            // When no item ends up selected, index 0, the empty "no grouping" entry, is chosen.
            if (comboGroupBy.SelectedIndex < 0)
                comboGroupBy.SelectedIndex = 0;
        }

        /// <summary>The checked parameter names, in list order.</summary>
        public List<string> SelectedParameters
        {
            // CheckedItems follows list order, so the names chosen earlier come first unless they
            // are unchecked.
            get { return checkedListParameters.CheckedItems.Cast<string>().ToList(); }
        }

        /// <summary>The parameter chosen for grouping; "" for none.</summary>
        public string GroupBy
        {
            // Returns "" when no item is selected.
            get { return comboGroupBy.SelectedItem as string ?? ""; }
        }

        private void InitializeComponent()
        {
            checkedListParameters = new CheckedListBox();
            labelGroupBy = new Label();
            comboGroupBy = new ComboBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            checkedListParameters.Name = "checkedListParameters";
            checkedListParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            checkedListParameters.Location = new System.Drawing.Point(12, 12);
            checkedListParameters.Size = new System.Drawing.Size(300, 300);
            checkedListParameters.CheckOnClick = true;
            checkedListParameters.IntegralHeight = false;

            labelGroupBy.Name = "labelGroupBy";
            labelGroupBy.Text = "Group by";
            labelGroupBy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelGroupBy.Location = new System.Drawing.Point(12, 324);
            labelGroupBy.Size = new System.Drawing.Size(80, 21);

            comboGroupBy.Name = "comboGroupBy";
            comboGroupBy.DropDownStyle = ComboBoxStyle.DropDownList;
            comboGroupBy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            comboGroupBy.Location = new System.Drawing.Point(98, 321);
            comboGroupBy.Size = new System.Drawing.Size(214, 21);

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Ac.Mui.Localization.GetString("buttonOK", "OK");
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new System.Drawing.Point(156, 354);
            buttonOK.Size = new System.Drawing.Size(75, 25);
            buttonOK.DialogResult = DialogResult.OK;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new System.Drawing.Point(237, 354);
            buttonCancel.Size = new System.Drawing.Size(75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Name = "FormSelectParameters";
            Text = "Parameters";
            ClientSize = new System.Drawing.Size(324, 391);
            Controls.Add(checkedListParameters);
            Controls.Add(labelGroupBy);
            Controls.Add(comboGroupBy);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
    }
}
