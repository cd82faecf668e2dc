/*
 * Shows a dialog in which up to four selector controls each hold a psi value group and subgroup,
 * filtered by a wall type and an insulation thickness. The constructor puts the incoming
 * selections into the selectors in order. It then marks which subgroups fit the current wall type,
 * builds the thickness list from the subgroups that fit, and selects the requested thickness.
 * Picking another wall type runs the same two refreshes again. A thickness change is pushed to
 * every assigned selector as a row choice. After the dialog closes, the caller reads
 * GetPsiValueGroups, InsulationThickness and WallType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Utilities;

namespace MelreRel.Revit.Extentions.Energy.PsiValues;

internal partial class FormSelectPsiValue : Form
{
    #region PsiValueSelection

    /// <summary>
    /// Carries one group, its chosen subgroup and its value into and out of the dialog; Value stays
    /// 0 unless given.
    /// </summary>
    public class PsiValueSelection
    {
        public PsiValueGroup Group;
        public PsiValueSubGroup SubGroup;
        public decimal Value;

        public PsiValueSelection(PsiValueGroup group)
        {
            Group = group;
            // Defaults to the first entry of the SubGroups dictionary; Enumerable.First throws if
            // the group has no subgroups.
            SubGroup = Group.SubGroups.First().Value;
        }

        /// <summary>
        /// Chains to the one-argument constructor, so the First lookup still runs before SubGroup
        /// is overwritten.
        /// </summary>
        public PsiValueSelection(PsiValueGroup group, PsiValueSubGroup subGroup, decimal value) : this(group)
        {
            SubGroup = subGroup;
            Value = value;
        }
    }

    #endregion

    private Dictionary<int, PsiValueWallType> _wallTypes;
    private PsiValueWallType _wallType;

    /// <summary>
    /// Holds the same PsiValueWallType objects as IMyImageItem, so the browser's selected item can
    /// be cast back to a wall type.
    /// </summary>
    private List<IMyImageItem> _wallTypesImages;
    /// <summary>
    /// Stays true while the thickness combo is cleared and refilled, so that its
    /// SelectedIndexChanged does not push a half-built list to the selectors.
    /// </summary>
    private bool _ignoreEvents;

    /// <summary>
    /// Position matters: selection i goes to selector i, and results come back in this order.
    /// </summary>
    private List<PsiValueSelector> _selectorControls = new List<PsiValueSelector>();

    public FormSelectPsiValue()
    {
        this.InitializeComponent();
        if (this.DesignMode == false)
        {
            Ac.Mui.Localization.SetControlsText(this);
        }
    }

    /// <summary>
    /// The order is needed: selectors are registered and assigned first; availability is refreshed
    /// against _wallType; thicknesses are built only from available subgroups; and only then can
    /// the setter find the requested thickness in the combo. The locked flag disables both the wall
    /// type button and the thickness combo.
    /// </summary>
    public FormSelectPsiValue(Dictionary<int, PsiValueWallType> wallTypes, PsiValueWallType wallType,
        decimal insulationThickness, List<PsiValueSelection> selections, bool lockedWallTypeAndInsulationThickness)
        : this()
    {
        PelreLia.Gui.GuiDisableCompatibleTextRendering.Run(this);

        _wallTypes = wallTypes;
        _wallType = wallType;

        _selectorControls.Add(this.PsiValueSelector1);
        _selectorControls.Add(this.PsiValueSelector2);
        _selectorControls.Add(this.PsiValueSelector3);
        _selectorControls.Add(this.PsiValueSelector4);
        this.LoadWallTypesImages();
        // Assigns min(4, selections.Count) entries. With 6 selections the last 2 are ignored; with
        // 2, selectors 3 and 4 keep a null group and are skipped everywhere else.
        for (int i = 0; i <= System.Math.Min(_selectorControls.Count - 1, selections.Count - 1); i++)
        {
            this.AssignPsiValueGroupToSelector(_selectorControls[i], selections[i]);
        }

        this.RefreshAvailableSubGroups();
        this.RefreshInsulationThicknesses();

        this.InsulationThickness = insulationThickness;

        this.buttonSelectWallType.Enabled = !lockedWallTypeAndInsulationThickness;
        this.ComboBoxInsulationThickness.Enabled = !lockedWallTypeAndInsulationThickness;
    }

    private void FormListSelector_Load(object sender, EventArgs e)
    {
        // Places the dialog near the mouse, then applies the selected thickness so that the
        // selectors' rows match the combo when shown.
        this.Location = FormUtilities.GetFormLocationByMouse(this);

        this.SetInsulationThicknessToControls();
    }

    private void FormListSelector_FormClosed(object sender, FormClosedEventArgs e)
    {
    }

    private void LoadWallTypesImages()
    {
        this._wallTypesImages = new List<IMyImageItem>();

        foreach (PsiValueWallType psiValueWallType in this._wallTypes.Values)
        {
            this._wallTypesImages.Add(psiValueWallType);
        }
    }

    /// <summary>
    /// Sets IsAvailable on the subgroup objects themselves, so the flags stay on the groups passed
    /// in. It reads _wallType.Id, so a wall type must be set.
    /// </summary>
    private void RefreshAvailableSubGroups()
    {
        foreach (PsiValueSelector psiValueSelector in this._selectorControls)
        {
            if (psiValueSelector.PsiValueGroup != null & psiValueSelector.PsiValueSubGroup != null)
            {
                PsiValueGroup psiValueGroup = psiValueSelector.PsiValueGroup;
                foreach (var psiValueSubGroup in psiValueGroup.SubGroups.Values)
                {
                    psiValueSubGroup.IsAvailable = psiValueSubGroup.WallTypeId == this._wallType.Id;
                }

                // If the current subgroup does not fit, the first available one in dictionary
                // order is taken; if none fits, the unavailable one is kept.
                if (psiValueSelector.PsiValueSubGroup.IsAvailable == false)
                {
                    foreach (var psiValueSubGroup in psiValueGroup.SubGroups.Values)
                    {
                        if (psiValueSubGroup.IsAvailable == true)
                        {
                            psiValueSelector.PsiValueSubGroup = psiValueSubGroup;
                            break;
                        }
                    }
                }

                psiValueSelector.RefreshSubGroup();
            }
        }
    }

    /// <summary>
    /// Collects the distinct D1 values of available U1 and U1U2 subgroups in first-seen order,
    /// unsorted. For example, D1 values 0.10, 0.12 and then 0.12, 0.14 give 0.10, 0.12, 0.14. Other
    /// subgroup kinds add nothing.
    /// </summary>
    private void RefreshInsulationThicknesses()
    {
        this._ignoreEvents = true;

        List<decimal> thicknesses = new List<decimal>();
        foreach (PsiValueSelector psiValueSelector in this._selectorControls)
        {
            if (psiValueSelector.PsiValueGroup != null & psiValueSelector.PsiValueSubGroup != null)
            {
                foreach (var psiValueSubGroup in psiValueSelector.PsiValueGroup.SubGroups.Values)
                {
                    if (psiValueSubGroup.IsAvailable == true)
                    {
                        if (psiValueSubGroup is PsiValueSubGroupU1)
                        {
                            foreach (var row in (psiValueSubGroup as PsiValueSubGroupU1).Values.Keys)
                            {
                                if (!thicknesses.Contains(row.D1))
                                {
                                    thicknesses.Add(row.D1);
                                }
                            }
                        }
                        else if (psiValueSubGroup is PsiValueSubGroupU1U2)
                        {
                            foreach (var row in (psiValueSubGroup as PsiValueSubGroupU1U2).Values.Keys)
                            {
                                if (!thicknesses.Contains(row.D1))
                                {
                                    thicknesses.Add(row.D1);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Captured before Clear, which drops the selection.
        var selectedItem = this.ComboBoxInsulationThickness.SelectedItem as MyListBoxItem;
        this.ComboBoxInsulationThickness.Items.Clear();

        foreach (decimal thickness in thicknesses)
        {
            // Two decimals, in the current culture: 0.1 shows as "0.10".
            string itemText = string.Format("{0:0.00}", thickness);
            this.ComboBoxInsulationThickness.Items.Add(new MyListBoxItem(thickness, itemText));
        }

        // Turned back on before the reselection below, so that the selection does fire the handler
        // and applies the thickness to the selectors.
        this._ignoreEvents = false;

        // The previous item is kept only if MyListBoxItem equality matches it against a rebuilt
        // entry; otherwise the first thickness is chosen. When no thickness was collected, for
        // example when no subgroup fits the wall type, nothing is selected.
        if (selectedItem != null)
        {
            if (this.ComboBoxInsulationThickness.Items.Contains(selectedItem))
            {
                this.ComboBoxInsulationThickness.SelectedItem = selectedItem;
            }
            else if (this.ComboBoxInsulationThickness.Items.Count > 0)
            {
                this.ComboBoxInsulationThickness.SelectedIndex = 0;
            }
        }
        else if (this.ComboBoxInsulationThickness.Items.Count > 0)
        {
            this.ComboBoxInsulationThickness.SelectedIndex = 0;
        }
    }

    private void AssignPsiValueGroupToSelector(PsiValueSelector selector, PsiValueSelection selection)
    {
        selector.PsiValueGroup = selection.Group;
        selector.PsiValueSubGroup = selection.SubGroup;

        // Psi_c groups leave their selector hidden, but the selector still holds the group. It
        // therefore still takes part in the refreshes, the thickness choice and GetPsiValueGroups.
        if (selection.Group.Parameter != EnergyParametersConstantsBE.Psi_c_ParameterName)
        {
            selector.Visible = true;
        }
    }

    /// <summary>
    /// Includes hidden selectors, and reads each value from the selector's PsiValue at call time.
    /// </summary>
    public List<PsiValueSelection> GetPsiValueGroups()
    {
        List<PsiValueSelection> selected_Groups_Result = new List<PsiValueSelection>();
        foreach (PsiValueSelector psiValueSelector in this._selectorControls)
        {
            if (psiValueSelector.PsiValueGroup != null & psiValueSelector.PsiValueSubGroup != null)
            {
                selected_Groups_Result.Add(new PsiValueSelection(psiValueSelector.PsiValueGroup,
                    psiValueSelector.PsiValueSubGroup, psiValueSelector.PsiValue));
            }
        }

        return selected_Groups_Result;
    }

    public decimal InsulationThickness
    {
        get
        {
            if (this.ComboBoxInsulationThickness.SelectedItem != null)
            {
                return Convert.ToDecimal((this.ComboBoxInsulationThickness.SelectedItem as MyListBoxItem).Key);
            }

            // Returns 0 when nothing is selected, for example when no available subgroup gave a
            // thickness.
            return 0;
        }
        set
        {
            string itemText = string.Format("{0:0.00}", value);

            var item = new MyListBoxItem(value, itemText);

            // A new item is built to look up an existing entry, so this relies on MyListBoxItem
            // comparing by value; a thickness not in the list falls back to the first entry, if any.
            if (this.ComboBoxInsulationThickness.Items.Contains(item))
            {
                this.ComboBoxInsulationThickness.SelectedItem = item;
            }
            else if (this.ComboBoxInsulationThickness.Items.Count > 0)
            {
                this.ComboBoxInsulationThickness.SelectedIndex = 0;
            }
        }
    }

    public PsiValueWallType WallType
    {
        get { return this._wallType; }
        // Only stores the value; unlike the browser button, it does not refresh availability or
        // thicknesses.
        set { this._wallType = value; }
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void ButtonSelectWallType_Click(object sender, EventArgs e)
    {
        MyImageItemBrowser wallTypeBrowser = new MyImageItemBrowser(this._wallTypesImages);
        wallTypeBrowser.Text = Ac.Mui.Localization.GetString("buttonSelectWallType");
        wallTypeBrowser.SelectedItem = this._wallType;
        wallTypeBrowser.ShowDialog();
        // The browser hands back the wall type it was given unless another is chosen; its OK needs
        // a selection, so the refresh below always has a wall type.
        this._wallType = wallTypeBrowser.SelectedItem as PsiValueWallType;
        wallTypeBrowser.Dispose();
        wallTypeBrowser = null;

        // Availability must be refreshed first, because the thickness list only counts subgroups
        // marked available for the new wall type.
        this.RefreshAvailableSubGroups();
        this.RefreshInsulationThicknesses();
    }

    /// <summary>
    /// Does nothing without a selected thickness; otherwise each assigned selector, hidden or not,
    /// is asked to select the row whose D1 equals the selected key.
    /// </summary>
    private void SetInsulationThicknessToControls()
    {
        if (this.ComboBoxInsulationThickness.SelectedItem != null)
        {
            var item = this.ComboBoxInsulationThickness.SelectedItem as MyListBoxItem;
            foreach (PsiValueSelector psiValueSelector in this._selectorControls)
            {
                if (psiValueSelector.PsiValueGroup != null & psiValueSelector.PsiValueSubGroup != null)
                {
                    psiValueSelector.SelectRowByD1(Convert.ToDecimal(item.Key));
                }
            }
        }
    }

    private void ComboBoxInsulationThickness_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this._ignoreEvents == false)
        {
            this.SetInsulationThicknessToControls();
        }
    }
}
