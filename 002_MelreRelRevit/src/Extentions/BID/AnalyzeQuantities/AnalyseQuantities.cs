using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementExtentions;
using MelreRel.ElementUtils;
using MelreRel.Revit.Extentions.Common.Controls.DataSerializations;
using MelreRel.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelreRel.Revit.Extentions.Utilities;
using MelreRel.Utilities.AppDomainUtils;
using Group = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.Group;
using ElementFilter = MelreRel.Revit.Extentions.Common.Controls.DataSerializations.ElementFilter;

namespace MelreRel.Revit.Extentions.BID.AnalyzeQuantities
{
    /// <summary>
    /// The grouped parameter report ("analyse quantities"): the elements with the selected
    /// parameters and their values, grouped by the grouping parameters, with a total per group and
    /// a grand total. The settings are kept in the controller's selected-parameters file (a list of
    /// ParameterInfo) and grouping file (an ElementFilterSelected) in the per-user data folder.
    /// </summary>
    public class AnalyseQuantities
    {
        /// <summary>Prefix of the selected-parameters file, used when the controller names none.</summary>
        public string selectedParametersFilePreffix;
        /// <summary>Prefix of the grouping file, used when the controller names none.</summary>
        public string groupingFilePreffix;

        public AnalyseParametersController FormController { get; set; }

        public MultiConfigurationController2 FormMultiConfigurationController { get; set; }

        /// <summary>
        /// Shows the report for the elements (null: the current selection) inside a transaction of
        /// its own named transactionName, so no other transaction may be open. OK commits it,
        /// anything else rolls it back. allowEdit lets the user edit the element values.
        /// </summary>
        public void Proceed(UIApplication uiApp, string transactionName, ElementSet elements, bool allowEdit)
        {
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            List<Element> list = elements != null ? elements.Cast<Element>().ToList() : SelectionUtils.GetSelectionElements(uiDoc);
            if (list.Count == 0)
            {
                MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("messageNoElementsFound"), MessageBoxIcon.Information);
                return;
            }

            if (FormController == null)
                FormController = new AnalyseParametersController();
            if (string.IsNullOrEmpty(FormController.selectedParametersFileName))
            {
                List<string> names = list.Where(e => e.Category != null).Select(e => e.Category.Name).Distinct().ToList();
                FormController.selectedParametersFileName = selectedParametersFilePreffix + (names.Count == 1 ? names[0] : "_Default") + ".xml";
            }
            if (string.IsNullOrEmpty(FormController.groupingFileName))
                FormController.groupingFileName = groupingFilePreffix + FormController.selectedParametersFileName;

            using (Transaction transaction = new Transaction(uiDoc.Document, transactionName))
            {
                transaction.Start();
                using (FormAnalyseQuantities form = new FormAnalyseQuantities(this, list, allowEdit) { Text = transactionName })
                {
                    if (form.ShowDialog() == DialogResult.OK)
                        transaction.Commit();
                    else
                        transaction.RollBack();
                }
            }
        }

        /// <summary>
        /// The report settings: those kept under the multi-configuration key, else the files in the
        /// per-user data folder, else the controller's defaults. No parameters means every
        /// parameter of the elements.
        /// </summary>
        internal void LoadSettings(List<Element> elements, out List<Field> fields, out ElementFilterSelected grouping)
        {
            string parametersFile = FormController.selectedParametersFileName;
            ElementFilter filter;
            ElementFilterSelected selected;
            if (FormMultiConfigurationController == null ||
                !FormMultiConfigurationController.TryGetConfiguration(parametersFile, out filter, out selected))
            {
                Group group = new Group { Name = Path.GetFileNameWithoutExtension(parametersFile) };
                filter = new ElementFilter { GroupingFileName = FormController.groupingFileName };
                List<ParameterInfo> parameters = ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), parametersFile) as List<ParameterInfo>;
                if (parameters != null)
                    filter.Fields.AddRange(parameters.Select(p => new Field { Name = p.Name, mlCode = p.mlCode, GroupCollection = { group.Name } }));
                else
                    FormController.SetDefaultSelectedParameters(group, ref filter);

                selected = filter.DeserializeSelected();
                if (selected == null)
                    FormController.SetDefaultFilterSelected(filter, ref selected);
            }
            if (FormMultiConfigurationController != null)
                FormMultiConfigurationController.IsLoaded = true;

            fields = filter?.Fields ?? new List<Field>();
            if (fields.Count == 0)
            {
                fields = elements.SelectMany(e => e.Parameters.Cast<Parameter>()).Select(p => p.Definition.Name)
                    .Distinct().OrderBy(n => n).Select(n => new Field { Name = n }).ToList();
            }
            grouping = selected ?? new ElementFilterSelected();
        }

        /// <summary>Writes the settings to both files in the per-user data folder and keeps them under the key.</summary>
        internal void SaveSettings(List<Field> fields, ElementFilterSelected grouping)
        {
            List<ParameterInfo> parameters = fields.Select(f => new ParameterInfo { Name = f.Name, mlCode = f.mlCode }).ToList();
            Write(typeof(List<ParameterInfo>), parameters, FormController.selectedParametersFileName);
            Write(typeof(ElementFilterSelected), grouping, FormController.groupingFileName);
            FormMultiConfigurationController?.SetConfiguration(FormController.selectedParametersFileName, new ElementFilter { Fields = fields }, grouping);
        }

        private static void Write(System.Type type, object value, string fileName)
        {
            string path = ApplicationData.GetFilePath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(type).Serialize(stream, value);
            }
        }
    }
}
