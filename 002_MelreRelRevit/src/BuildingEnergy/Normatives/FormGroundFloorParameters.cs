/*
 * Builds and runs a Revit dialog for editing the ground-floor energy parameters of one or more
 * elements. The dialog defaults to the document's project information element. On Load, each
 * EnergyParameter gets a row with a label, a text box or check box, and an optional pick button.
 * Horizontal and vertical edge-insulation check boxes are inserted before the two lambda rows and
 * enable, or zero and disable, their groups of fields. A pick button closes the dialog with Retry
 * and stores the chosen parameter in PickedParam, which SetPickedElement later uses to fill boxes
 * from a picked element. OK validates every text box, writes the values to each element, and
 * regenerates the document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common;
using MelreRel.Revit.UnitUtilities;
using MelreRel.Utilities;
using Autodesk.Revit.DB;
using Control = System.Windows.Forms.Control;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Form = System.Windows.Forms.Form;

namespace MelreRel.Revit.BuildingEnergy.Normatives
{
    internal partial class FormGroundFloorParameters : Form
    {
        /// <summary>
        /// Created only when the parameter list holds the horizontal lambda parameter; SetValues
        /// and SetControls read its Checked state.
        /// </summary>
        private CheckBox _checkBoxHorizontal;
        private CheckBox _checkBoxVertical;
        private NormativesManager _normativeManager;
        private List<EnergyParameter> _parameters;
        private Autodesk.Revit.UI.UIApplication _revitApp;
        private IEnumerable<Element> _elements;
        /// <summary>
        /// Set after the first Load so that a later Load does not add a second set of rows to the
        /// table.
        /// </summary>
        private bool _controlesCreated;
        /// <summary>
        /// Appended to a parameter name to find a companion text parameter that stores the display
        /// name of the value chosen from a list.
        /// </summary>
        private const string textValueSuffix = "_text";
        private EnergyParameter _pickedParam;
        /// <summary>
        /// Stays false while Load builds rows and runs SetValues, so SetControls cannot zero
        /// unchecked groups until all values are in place.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Holds the parameter whose pick button closed the dialog; SetPickedElement reads it and
        /// then clears it.
        /// </summary>
        public EnergyParameter PickedParam
        {
            get { return _pickedParam; }
            set { _pickedParam = value; }
        }

        /// <summary>
        /// With no element list, the project information element of the active document is the only
        /// element edited.
        /// </summary>
        public FormGroundFloorParameters(List<EnergyParameter> parameters, NormativesManager normativeManager,
            Autodesk.Revit.UI.UIApplication revitApp) : this(parameters, normativeManager, revitApp, new[] { revitApp.ActiveUIDocument.Document.ProjectInformation })
        {
        }

        public FormGroundFloorParameters()
        {
            InitializeComponent();

            // Localized texts are applied only at run time, so the designer keeps showing the raw
            // names.
            if (!DesignMode)
            {
                Localization.SetControlsText(this);
            }
        }

        /// <summary>
        /// Only stores the inputs; the rows are built later, in the Load handler.
        /// </summary>
        public FormGroundFloorParameters(List<EnergyParameter> parameters, NormativesManager normativeManager,
            Autodesk.Revit.UI.UIApplication revitApp, IEnumerable<Element> elements) : this()
        {
            _revitApp = revitApp;
            _parameters = parameters;
            _normativeManager = normativeManager;
            _elements = elements;
        }

        /// <summary>
        /// Builds a drop-down list in column 1 of the given row, showing the instance types whose
        /// technical parameter belongs to the normative named like the parameter. When the element
        /// already holds a number, that entry is preselected.
        /// </summary>
        private ComboBox AddComoBox(EnergyParameter param, Parameter revitParam, int rowIndex)
        {
            // Joins instance types to their technical parameters, then to the normatives and the
            // object types. It keeps the rows whose normative name equals the parameter name,
            // sorts them by type name, and yields Name and Value pairs for binding.
            var allNormatives = _normativeManager.Normatives.InstanceTypes.Select(type => new { type, Name = type.TypeName }).Join(
                _normativeManager.Normatives.TechnicalParameters,
                c => c.type.ID,
                techParam => techParam.InstanceTypeID,
                (c, techParam) => new { c, techParam })
            .Join(_normativeManager.Normatives.Normatives, c => c.techParam.NormativeID, normative => normative.ID, (c, normative) => new { c, normative })
            .Join(_normativeManager.Normatives.ObjectTypes, c => c.c.c.type.ObjectTypeID, obType => obType.ID, (c, obType) => new { c, obType }).
            Where(c => c.c.normative.Name == param.Name).
            OrderBy(c => c.c.c.c.Name).
            Select(c => new { Name = c.c.c.c.type.TypeName, c.c.c.techParam.Value }).ToList();

            // DropDownList allows only listed entries, so SelectedValue is always one of the Value
            // fields.
            ComboBox result = new ComboBox();
            result.DropDownStyle = ComboBoxStyle.DropDownList;
            result.Dock = DockStyle.Fill;
            result.DisplayMember = "Name";
            result.ValueMember = "Value";

            //Calcul the best width for the combobox based on the longest text in the list
            int longestStringLen = allNormatives.Max(val => val.Name.Length);
            // Max and First both need at least one matching entry; an empty list makes Max throw.
            string longestText = allNormatives.First(val => val.Name.Length == longestStringLen).Name;
            // The width is the pixel length of the longest type name drawn in the combo box font,
            // measured on this form's window.
            Graphics graphics = Graphics.FromHwnd(Handle);
            result.Width = Convert.ToInt32(graphics.MeasureString(longestText, result.Font).Width);
            graphics.Dispose();

            contentTablePanel.Controls.Add(result, 1, rowIndex);

            result.DataSource = allNormatives;

            if (revitParam != null)
            {
                object value = null;
                switch (param.Type)
                {
                    case EnergyParameter.ValueType.Int:
                        value = revitParam.AsInteger();
                        break;
                    case EnergyParameter.ValueType.Number:
                        // In display units, as the list values are and as OK converts them back.
                        value = revitParam.AsDouble().To_Parameter_Dut(revitParam);
                        break;
                    case EnergyParameter.ValueType.Text:
                        value = revitParam.AsString();
                        break;
                }

                // search for the last text if exists
                Parameter textParam = ParameterUtilsAc.GetParameter(revitParam.Element, param.Name + textValueSuffix);

                // Only numeric values are matched to a list entry; Int and Text values leave the
                // list with its default selection.
                if (value is double)
                {
                    double val = (double)value;
                    // Values are compared with a 1e-6 tolerance. When a companion text parameter
                    // exists, its name must also match, which separates entries that share a
                    // value: with two entries at 0.035 and "Type B" stored, the second is
                    // selected.
                    var item = allNormatives.FirstOrDefault(it => Math.Abs(it.Value - val) < 0.000001 && (textParam == null || textParam.AsString() == it.Name));

                    if (item != null)
                    {
                        result.SelectedIndex = allNormatives.IndexOf(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Retry marks a close made for picking an element, as distinct from OK or Cancel. The
        /// parameter travels in the button's Tag.
        /// </summary>
        private void pickButton_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            PickedParam = button.Tag as EnergyParameter;
            DialogResult = DialogResult.Retry;
            Close();
        }

        private void FormProjectParameters_Load(object sender, EventArgs e)
        {
            if (!_controlesCreated)
            {
                //Add new column for pick elements 
                if (_parameters.Any(p => p.AllowPick))
                {
                    contentTablePanel.ColumnCount = 3;
                }
                else
                {
                    contentTablePanel.ColumnCount = 2;
                }

                // The two extra rows hold the horizontal and vertical check boxes, which sit on
                // rows of their own above their lambda parameters.
                contentTablePanel.RowCount = _parameters.Count + 2;

                // Each pass of the loop takes the next parameter in list order, so the rows follow
                // the order of _parameters.
                int controlIndex = -1;
                for (int rowIndex = 0; rowIndex <= contentTablePanel.RowCount - 1; rowIndex++)
                {
                    controlIndex++;
                    EnergyParameter param = _parameters[controlIndex];

                    // The check box takes the current row, and rowIndex advances, so this
                    // parameter's label and value land on the row below.
                    if (param.Name == EnergyParametersConstantsBE.Liamda_h_ParameterName)
                    {
                        _checkBoxHorizontal = new CheckBox();
                        _checkBoxHorizontal.Name = "checkBoxHorizontal";
                        _checkBoxHorizontal.Text = Localization.GetString("labelHorizontalEdgeInsulation");
                        _checkBoxHorizontal.Font = new Font(_checkBoxHorizontal.Font.FontFamily, _checkBoxHorizontal.Font.Size, FontStyle.Bold);
                        _checkBoxHorizontal.AutoSize = true;
                        _checkBoxHorizontal.CheckedChanged += checkBoxHorizontal_CheckedChanged;

                        contentTablePanel.Controls.Add(_checkBoxHorizontal, 0, rowIndex);
                        rowIndex++;
                    }
                    else if (param.Name == EnergyParametersConstantsBE.Liamda_v_ParameterName)
                    {
                        _checkBoxVertical = new CheckBox();
                        _checkBoxVertical.Name = "checkBoxVertical";
                        _checkBoxVertical.Text = Localization.GetString("labelVerticalEdgeInsulation");
                        _checkBoxVertical.Font = new Font(_checkBoxVertical.Font.FontFamily, _checkBoxVertical.Font.Size, FontStyle.Bold);
                        _checkBoxVertical.AutoSize = true;
                        _checkBoxVertical.CheckedChanged += checkBoxVertical_CheckedChanged;

                        contentTablePanel.Controls.Add(_checkBoxVertical, 0, rowIndex);
                        rowIndex++;
                    }

                    Label col = new Label();
                    col.AutoSize = true;

                    // The label uses the localized text for MlCode; an empty result or a missing
                    // MlCode falls back to the parameter's name.
                    if (param.MlCode != null)
                    {
                        col.Text = Localization.GetString(param.MlCode, "");
                    }

                    if (string.IsNullOrEmpty(col.Text))
                    {
                        col.Text = param.Name;
                    }

                    col.Padding = new Padding(5);
                    contentTablePanel.Controls.Add(col, 0, rowIndex);

                    // The initial value comes from the first element only; SetValues later
                    // overrides the edge-insulation boxes from all elements.
                    Parameter revitParam = ParameterUtilsAc.GetParameter(_elements.First(), param.Name);
                    if (param.Type == EnergyParameter.ValueType.Bool)
                    {
                        CheckBox CheckBoxValue = new CheckBox();

                        CheckBoxValue.Text = string.Empty;
                        // Value controls are named after their parameter, so GuiControlUtils and
                        // GetParameter can find them by name in SetControls, SetPickedElement and
                        // OK.
                        CheckBoxValue.Name = param.Name;

                        if (revitParam != null)
                        {
                            // Any positive integer counts as checked.
                            CheckBoxValue.Checked = revitParam.AsInteger() > 0;
                        }

                        contentTablePanel.Controls.Add(CheckBoxValue, 1, rowIndex);
                    }
                    else
                    {
                        TextBox textBoxValue = new TextBox();

                        if (revitParam != null)
                        {
                            SetTextBoxValue(ref textBoxValue, param, revitParam);
                        }

                        textBoxValue.Name = param.Name;

                        contentTablePanel.Controls.Add(textBoxValue, 1, rowIndex);
                    }

                    // The button is named "pb" plus the parameter name, which SetControls uses to
                    // enable or disable it with its group.
                    if (param.AllowPick && param.PickInfo != null)
                    {
                        System.Windows.Forms.Button assignButton = new System.Windows.Forms.Button();
                        assignButton.Text = Localization.GetString("buttonPickElement");
                        // A 1×1 start size combined with GrowAndShrink lets the button fit its
                        // localized text.
                        assignButton.Size = new(1, 1);
                        assignButton.AutoSize = true;
                        assignButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        assignButton.Tag = param;
                        assignButton.Name = "pb" + param.Name;
                        assignButton.Click += pickButton_Click;
                        contentTablePanel.Controls.Add(assignButton, 2, rowIndex);
                    }
                }

                //Set the actual values of the parameter elements
                SetValues();

                Location = FormUtilities.GetFormLocationByMouse(this);
                _controlesCreated = true;

                // isLoaded is set before this SetControls call, so unchecked insulation groups are
                // now zeroed and disabled.
                isLoaded = true;
                SetControls();
            }
        }

        /// <summary>
        /// Fills the box from the Revit parameter according to the declared type; Number values are
        /// shown in the parameter's display units. Bool and other types leave the text unchanged,
        /// and any exception is caught with the box left as it was.
        /// </summary>
        private void SetTextBoxValue(ref TextBox textBoxValue, EnergyParameter localParam, Parameter p)
        {
            try
            {
                switch (localParam.Type)
                {
                    case EnergyParameter.ValueType.Int:
                        textBoxValue.Text = p.AsInteger().ToString();
                        break;
                    case EnergyParameter.ValueType.Number:
                        textBoxValue.Text = p.AsDouble().To_Parameter_Dut(p) + "";
                        break;
                    case EnergyParameter.ValueType.Text:
                        textBoxValue.Text = p.AsString();
                        break;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Re-reads the named parameter from the given element and formats it as the overload above
        /// does. A missing box or parameter ends in an exception that the inner try catches, so
        /// nothing changes.
        /// </summary>
        private void SetTextBoxValue(Element element, string parameterName, double value)
        {
            TextBox textBoxValue = GuiControlUtils.GetControlByName(contentTablePanel.Controls, parameterName) as TextBox;
            EnergyParameter localParam = GetParameter(parameterName);
            Parameter parameter = ParameterUtilsAc.GetParameter(element, parameterName);
            SetTextBoxValue(ref textBoxValue, localParam, parameter);
        }

        /// <summary>
        /// Returns the first parameter with that exact name, or null when none matches.
        /// </summary>
        private EnergyParameter GetParameter(string parameterName)
        {
            try
            {
                foreach (var item in _parameters)
                {
                    if (item.Name == parameterName)
                    {
                        return item;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return null;
        }

        private void checkBoxHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void checkBoxVertical_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        /// <summary>
        /// Set the values of the parameter in the forn from the elements.
        /// Checks the horizontal and vertical edge insulation checkboxes when any of their values is set.
        /// </summary>
        private void SetValues()
        {
            // The six locals record whether any element has a non-zero value in each field; a
            // value is treated as zero within 1e-6.
            try
            {
                double Dh = 0;
                double d_h = 0;
                double Lh = 0;
                double Dv = 0;
                double d_v = 0;
                double Lv = 0;

                // Each non-zero value overwrites its box, so the last element with a non-zero
                // value wins. If element A has Dh 0.5 and B has 0, the box shows 0.5; if both are
                // non-zero, B's value is shown.
                foreach (Element element in _elements)
                {
                    double lDh = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.Dh_ParameterName);
                    double ld_h = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.d_h_ParameterName);
                    double lLh = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.Liamda_h_ParameterName);

                    double lDv = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.Dv_ParameterName);
                    double ld_v = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.d_v_ParameterName);
                    double lLv = ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(element, EnergyParametersConstantsBE.Liamda_v_ParameterName);

                    if (Math.Abs(lDh) > 0.000001)
                    {
                        SetTextBoxValue(element, EnergyParametersConstantsBE.Dh_ParameterName, lDh);
                        Dh = lDh;
                    }

                    if (Math.Abs(ld_h) > 0.000001)
                    {
                        SetTextBoxValue(element, EnergyParametersConstantsBE.d_h_ParameterName, ld_h);
                        d_h = ld_h;
                    }

                    if (Math.Abs(lLh) > 0.000001)
                    {
                        SetTextBoxValue(element, EnergyParametersConstantsBE.Liamda_h_ParameterName, lLh);
                        Lh = lLh;
                    }

                    if (Math.Abs(lDv) > 0.000001)
                    {
                        SetTextBoxValue(element, EnergyParametersConstantsBE.Dv_ParameterName, lDv);
                        Dv = lDv;
                    }

                    if (Math.Abs(ld_v) > 0.000001)
                    {
                        SetTextBoxValue(element, EnergyParametersConstantsBE.d_v_ParameterName, ld_v);
                        d_v = ld_v;
                    }

                    if (Math.Abs(lLv) > 0.000001)
                    {
                        SetTextBoxValue(element, EnergyParametersConstantsBE.Liamda_v_ParameterName, lLv);
                        Lv = lLv;
                    }
                }

                // A single non-zero value in the horizontal group checks its box. The
                // CheckedChanged handler then runs SetControls to enable the fields.
                if (Math.Abs(Dh) > 0.000001 || Math.Abs(d_h) > 0.000001 || Math.Abs(Lh) > 0.000001)
                {
                    _checkBoxHorizontal.Checked = true;
                }

                if (Math.Abs(Dv) > 0.000001 || Math.Abs(d_v) > 0.000001 || Math.Abs(Lv) > 0.000001)
                {
                    _checkBoxVertical.Checked = true;
                }

                SetControls();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Checked groups get their three boxes and pick button enabled. After load, an unchecked
        /// group has its boxes set to "0" and disabled, so OK later writes zeros for that group to
        /// every element.
        /// </summary>
        private void SetControls()
        {
            try
            {
                if (_checkBoxHorizontal.Checked == true)
                {
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Dh_ParameterName).Enabled = true;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.d_h_ParameterName).Enabled = true;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Liamda_h_ParameterName).Enabled = true;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, "pb" + EnergyParametersConstantsBE.Liamda_h_ParameterName).Enabled = true;
                }
                else if (isLoaded)
                {
                    System.Windows.Forms.Control dhBox = GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Dh_ParameterName) as TextBox;
                    dhBox.Text = "0";
                    dhBox.Enabled = false;
                    System.Windows.Forms.Control d_hBox = GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.d_h_ParameterName) as TextBox;
                    d_hBox.Text = "0";
                    d_hBox.Enabled = false;
                    System.Windows.Forms.Control liamda_hBox = GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Liamda_h_ParameterName) as TextBox;
                    liamda_hBox.Text = "0";
                    liamda_hBox.Enabled = false;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, "pb" + EnergyParametersConstantsBE.Liamda_h_ParameterName).Enabled = false;
                }

                if (_checkBoxVertical.Checked == true)
                {
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Dv_ParameterName).Enabled = true;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.d_v_ParameterName).Enabled = true;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Liamda_v_ParameterName).Enabled = true;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, "pb" + EnergyParametersConstantsBE.Liamda_v_ParameterName).Enabled = true;
                }
                else if (isLoaded)
                {
                    System.Windows.Forms.Control dvBox = GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Dv_ParameterName) as TextBox;
                    dvBox.Text = "0";
                    dvBox.Enabled = false;
                    System.Windows.Forms.Control d_vBox = GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.d_v_ParameterName) as TextBox;
                    d_vBox.Text = "0";
                    d_vBox.Enabled = false;
                    System.Windows.Forms.Control liamda_vBox = GuiControlUtils.GetControlByName(contentTablePanel.Controls, EnergyParametersConstantsBE.Liamda_v_ParameterName) as TextBox;
                    liamda_vBox.Text = "0";
                    liamda_vBox.Enabled = false;
                    GuiControlUtils.GetControlByName(contentTablePanel.Controls, "pb" + EnergyParametersConstantsBE.Liamda_v_ParameterName).Enabled = false;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The designer sets no Tag on Cancel, so PickedParam takes that Tag's value as the dialog
        /// closes.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            EnergyParameter param = (EnergyParameter)((Button)sender).Tag;
            PickedParam = param;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Fills every text-box parameter that shares the picked parameter's SelectedElementId, so
        /// one pick can set several fields. PickedParam must be set when this is called. Only
        /// parameters not chosen from a list are filled, and only those whose parameter on the
        /// first element is stored as a double.
        /// </summary>
        public void SetPickedElement(Element element)
        {
            var parametersOfPickedElement = _parameters.Where(par => par.PickInfo != null && (par.PickInfo.SelectedElementId == PickedParam.PickInfo.SelectedElementId)).ToList();

            foreach (var param in parametersOfPickedElement)
            {

                if (_parameters.IndexOf(param) > -1)
                {
                    Control control = GuiControlUtils.GetControlByName(contentTablePanel.Controls, param.Name);

                    if (param.SelectFromList == false && control is TextBox)
                    {
                        Parameter revitParam = ParameterUtilsAc.GetParameter(_elements.First(), param.Name);

                        if (revitParam != null)
                        {
                            if (revitParam.StorageType == StorageType.Double)
                            {
                                TextBox textBoxValue = (TextBox)control;
                                SetTextBoxValue(ref textBoxValue, param.PickInfo.ValueExpression, revitParam, element);
                            }
                        }
                    }
                }
            }

            PickedParam = null;
        }

        /// <summary>
        /// "Width" copies the element's width in the target parameter's display units.
        /// "UValue*Width" multiplies the element's U-value by its width in meters and writes the
        /// product without a display-unit conversion; for example, U 0.4 and width 0.3 m give 0.12.
        /// Any other expression leaves the box unchanged.
        /// </summary>
        private void SetTextBoxValue(ref TextBox textBox, string ValueExpression, Parameter parameter, Element element)
        {
            try
            {
                double value = 0;

                switch (ValueExpression)
                {
                    case "Width":
                        value = ((double)ParameterUtilsAc.GetParameterValueInstaceOrType(element, ValueExpression)).To_Parameter_Dut(parameter);

                        break;
                    case "UValue*Width":
                        double width = ((double)ParameterUtilsAc.GetParameterValueInstaceOrType(element, "Width")).DUT_METERS_FromApi();
                        value = Analysis.EnergyCalculator.GetUvalue(element) * width;
                        break;

                    default: return;
                }

                // Rounded to two decimals; an exception raised while reading the element leaves
                // the previous text in place.
                textBox.Text = Math.Round(value, 2) + "";
            }
            catch (System.Exception)
            {
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // A number box whose text does not parse stops OK before any value is written; the
            // dialog stays open for the user to correct it.
            foreach (TextBox box in contentTablePanel.Controls.OfType<TextBox>())
            {
                // Every text box here was named after a parameter in Load, so the lookup finds its
                // type.
                EnergyParameter.ValueType type = GetParameter(box.Name).Type;
                if ((type == EnergyParameter.ValueType.Int && !int.TryParse(box.Text, out _)) || (type == EnergyParameter.ValueType.Number && !double.TryParse(box.Text, out _)))
                {
                    UtilitiesBE.ShowMessage(type == EnergyParameter.ValueType.Int ? "message017" : "message018", box.Name);
                    return;
                }
            }

            // Column 1 holds the value control of each parameter row, while check-box rows have
            // nothing there. Counting only occupied cells keeps controlIndex aligned with
            // _parameters.
            int controlIndex = -1;
            // Update the values
            for (int rowIndex = 0; rowIndex <= contentTablePanel.RowCount - 1; rowIndex++)
            {
                Control control = contentTablePanel.GetControlFromPosition(1, rowIndex);

                if (control != null)
                {
                    controlIndex++;
                    EnergyParameter param = _parameters[controlIndex];

                    // The same control value is written to every element that has the parameter;
                    // elements without it are skipped.
                    foreach (Element element in _elements)
                    {
                        Parameter parameter = ParameterUtilsAc.GetParameter(element, param.Name);

                        if (parameter != null)
                        {
                            if (control is TextBox)
                            {
                                TextBox textBox = (TextBox)control;
                                switch (param.Type)
                                {
                                    case EnergyParameter.ValueType.Int:
                                        // Parsing cannot fail here because the validation loop
                                        // above already checked every Int and Number box.
                                        parameter.Set(int.Parse(textBox.Text));
                                        break;
                                    case EnergyParameter.ValueType.Number:
                                        // Entered numbers are in display units and are converted
                                        // to internal units through the target parameter before
                                        // storing; the text was checked above to parse.
                                        double value = double.Parse(textBox.Text).Parameter_DUT_ToApi(parameter);
                                        parameter.Set(value);
                                        break;
                                    case EnergyParameter.ValueType.Text:
                                        parameter.Set(textBox.Text);
                                        break;
                                }
                            }
                            else if (control is ComboBox)
                            {
                                ComboBox comboBox = (ComboBox)control;
                                switch (param.Type)
                                {
                                    case EnergyParameter.ValueType.Int:
                                        parameter.Set(Convert.ToInt32(comboBox.SelectedValue));
                                        break;
                                    case EnergyParameter.ValueType.Number:
                                        double value = Convert.ToDouble(comboBox.SelectedValue).Parameter_DUT_ToApi(parameter);
                                        parameter.Set(value);
                                        break;
                                    case EnergyParameter.ValueType.Text:
                                        parameter.Set(Convert.ToString(comboBox.SelectedValue));
                                        break;
                                }

                                // set too the text value of the parameter
                                Parameter textParam = ParameterUtilsAc.GetParameter(element, param.Name + textValueSuffix);

                                if (textParam != null)
                                {
                                    textParam.Set(comboBox.Text);
                                }
                            }
                            else if (control is CheckBox)
                            {
                                CheckBox checkBox = (CheckBox)control;
                                // Bool parameters are stored as 1 or 0.
                                parameter.Set(checkBox.Checked ? 1 : 0);
                            }
                        }
                    }
                }
            }

            // Regenerating after every write lets the document reflect the new values before the
            // dialog closes with OK.
            ElementUtils.DocumentRefreshUtils.RegenerateDocument(_revitApp.ActiveUIDocument.Document);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
