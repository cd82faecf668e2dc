using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using MelreRel.Global;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Modal dialog around the compact element browser. OK closes with DialogResult.OK; Cancel
    /// with DialogResult.Cancel; Refresh and Pick element close with ExitCode Refresh or
    /// TermodynamicBuildingModel, for the caller to act on and show the form again.
    /// </summary>
    public class FormModifyElementsGroupingByParametersCompact : System.Windows.Forms.Form
    {
        protected UIApplication _uiApp;

        private ElementBrowserCompact elementBrowser;
        private FlowLayoutPanel panelButtons;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonRefresh;
        private Button buttonPickElement;

        public FormModifyElementsGroupingByParametersCompact(UIApplication uiApp, string caption, ElementInfoControler4SelectedParameters controller)
        {
            _uiApp = uiApp;
            InitializeComponent();
            Text = caption;
            elementBrowser.uiApp = uiApp;
            elementBrowser.controler = controller;
        }

        /// <summary>
        /// Set by hosts once the form is shown; their handlers wait for it.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Why the form closed besides OK/Cancel; Nothing unless Refresh or Pick element was used.
        /// </summary>
        public FormExitCodes ExitCode { get; set; }

        public ElementBrowserCompact GetElementBrowser()
        {
            return elementBrowser;
        }

        /// <summary>
        /// Shows the form again after it closed; rebuild first builds the tree again from the
        /// browser's table.
        /// </summary>
        public DialogResult ShowDialog(bool rebuild)
        {
            if (rebuild) elementBrowser.bidBrowser.Rebuild();
            return ShowDialog();
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            ExitCode = FormExitCodes.Refresh;
            Close();
        }

        private void ButtonPickElement_Click(object sender, EventArgs e)
        {
            ExitCode = FormExitCodes.TermodynamicBuildingModel;
            Close();
        }

        private void InitializeComponent()
        {
            this.elementBrowser = new ElementBrowserCompact();
            this.panelButtons = new FlowLayoutPanel();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.buttonRefresh = new Button();
            this.buttonPickElement = new Button();

            this.elementBrowser.Name = "elementBrowser";
            this.elementBrowser.Dock = DockStyle.Fill;

            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = Ac.Mui.Localization.GetString("buttonCancel", "Cancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.AutoSize = true;

            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = Ac.Mui.Localization.GetString("buttonOK", "OK");
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.AutoSize = true;

            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Text = Ac.Mui.Localization.GetString("buttonRefresh", "Refresh");
            this.buttonRefresh.AutoSize = true;
            this.buttonRefresh.Click += new EventHandler(this.ButtonRefresh_Click);

            this.buttonPickElement.Name = "buttonPickElement";
            this.buttonPickElement.Text = Ac.Mui.Localization.GetString("buttonPickElement", "Pick element...");
            this.buttonPickElement.AutoSize = true;
            this.buttonPickElement.Click += new EventHandler(this.ButtonPickElement_Click);

            // Right to left: Cancel at the right edge, then OK, Refresh, Pick element.
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Controls.Add(this.buttonRefresh);
            this.panelButtons.Controls.Add(this.buttonPickElement);

            this.Name = GetType().Name;
            this.ClientSize = new System.Drawing.Size(900, 550);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.elementBrowser);
            this.Controls.Add(this.panelButtons);
        }
    }
}
