/*
 * Modal dialog: OK, Enter or a double-click on an item closes it with DialogResult.OK, and Cancel
 * or Esc closes it with DialogResult.Cancel; the caller then reads SelectedStandard.
 */
using System.Windows.Forms;
using Ac.Mui;

namespace MelreRel.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// The standard picker of CalculationStandard.SetDirectory: a list of the library's standards
    /// (listBoxStandards), OK (buttonOK) and Cancel (buttonCancel). The current standard is
    /// selected, otherwise the first one.
    /// </summary>
    public class FormCalculationStandard : Form
    {
        private ListBox listBoxStandards;
        private Button buttonOK;
        private Button buttonCancel;

        public FormCalculationStandard(string[] standards, string current)
        {
            InitializeComponent();
            listBoxStandards.Items.AddRange(standards);
            // IndexOf returns -1 when current is not listed, and the next line then falls back to
            // index 0.
            int index = current == null ? -1 : listBoxStandards.Items.IndexOf(current);
            // The Count check matters because SelectedIndex 0 on an empty list throws; an empty
            // list leaves SelectedStandard null.
            if (listBoxStandards.Items.Count > 0) listBoxStandards.SelectedIndex = index < 0 ? 0 : index;
        }

        /// <summary>The chosen standard's folder name; null when nothing is selected.</summary>
        public string SelectedStandard => listBoxStandards.SelectedItem as string;

        private void InitializeComponent()
        {
            listBoxStandards = new ListBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            listBoxStandards.Name = "listBoxStandards";
            listBoxStandards.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listBoxStandards.SetBounds(12, 12, 360, 200);
            listBoxStandards.DoubleClick += (s, e) => { if (listBoxStandards.SelectedItem != null) buttonOK.PerformClick(); };

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.SetBounds(216, 222, 75, 25);
            buttonOK.DialogResult = DialogResult.OK;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.SetBounds(297, 222, 75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Name = "FormCalculationStandard";
            Text = Localization.GetString("commandSelectCalculationStandard", "Select calculation standard").Trim();
            ClientSize = new System.Drawing.Size(384, 259);
            Controls.Add(listBoxStandards);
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
