/*
 * Shows the given Revit categories by name in a list box and maps the rows the user selects back
 * to those Category objects. Rows are added in the same order as the categories list, so a row
 * index is also an index into _categories.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The category list of ModifyElementsCategories: a list box (listCategories) with OK
    /// (buttonOK) and Cancel (buttonCancel).
    /// </summary>
    public class FormModifyElementsCategories : Form
    {
        /// <summary>
        /// SelectedCategories indexes this list by row, so its order must match the rows added in
        /// the constructor.
        /// </summary>
        private readonly List<Category> _categories;

        public ListBox listCategories;
        public Button buttonOK;
        public Button buttonCancel;

        public FormModifyElementsCategories(List<Category> categories, bool multiSelect)
        {
            _categories = categories;
            InitializeComponent();
            // In One mode at most one index is selected, so SelectedCategories holds zero or one
            // category.
            listCategories.SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            listCategories.Items.AddRange(categories.Select(c => (object)c.Name).ToArray());
        }

        /// <summary>The categories selected in the list, in list order.</summary>
        public List<Category> SelectedCategories
        {
            // Sorting the indices returns categories in row order: selecting row 3 and then row 1
            // gives categories 1 and 3.
            get { return listCategories.SelectedIndices.Cast<int>().OrderBy(i => i).Select(i => _categories[i]).ToList(); }
        }

        private void InitializeComponent()
        {
            listCategories = new ListBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            listCategories.Name = "listCategories";
            listCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listCategories.Location = new System.Drawing.Point(12, 12);
            listCategories.Size = new System.Drawing.Size(280, 290);
            listCategories.IntegralHeight = false;

            buttonOK.Name = "buttonOK";
            buttonOK.Text = Ac.Mui.Localization.GetString("buttonOK", "OK");
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new System.Drawing.Point(136, 312);
            buttonOK.Size = new System.Drawing.Size(75, 25);
            buttonOK.DialogResult = DialogResult.OK;

            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new System.Drawing.Point(217, 312);
            buttonCancel.Size = new System.Drawing.Size(75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Name = "FormModifyElementsCategories";
            Text = "Categories";
            ClientSize = new System.Drawing.Size(304, 349);
            Controls.Add(listCategories);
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
