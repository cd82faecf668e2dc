using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreRel.ElementUtils;
using MelreRel.Revit.BuildingEnergy;
using MelreRel.Revit.Extentions.Common.Controls;
using MelreRel.Revit.Extentions.Common.Serializations.ParameterDefinitions;

namespace MelreRel.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// The normative data files of the project's calculation standard (format: DataReaderData):
    /// PV_A_ tables of monthly values (θet, fel, fp, Is), and the CP_ (calculation settings) and
    /// PD_ (project data) files whose rows are sets of Project Information values. The first
    /// column of a CP_ or PD_ file names the row; every other column is a Project Information
    /// parameter.
    /// </summary>
    public class NormativeData
    {
        public static string CP_FileNamePrefix = "CP_";
        public static string PV_A_FileNamePrefix = "PV_A_";
        public static string SearchPattern = "*.txt";

        private readonly UIApplication _uiApp;
        private readonly Document _document;
        private readonly string _standardDirectory;
        private string _parameterName;
        private DataRow _row;

        /// <summary>
        /// standardDirectory: the standard's folder; null takes the project's standard from the
        /// library (CalculationStandard).
        /// </summary>
        public NormativeData(UIApplication uiApp, string libraryLocation, string standardDirectory = null)
        {
            _uiApp = uiApp;
            _document = uiApp.ActiveUIDocument.Document;
            _standardDirectory = standardDirectory
                                 ?? CalculationStandard.GetDirectory(_document, CalculationStandard.GetNormativeLibraryPath(libraryLocation), true, false, false);
        }

        /// <summary>
        /// The PV_A_ table of the calculation parameter, filtered to the project's row; null when
        /// the table is missing, badly formed or not exactly one row remains.
        /// </summary>
        public static NormativeData Init_PV_A(UIApplication uiApp, string libraryLocation, string parameterName)
        {
            NormativeData data = new NormativeData(uiApp, libraryLocation);
            DataTable table = data.GetDataTableByCalculationParameterName(PV_A_FileNamePrefix, parameterName);
            if (table == null || table.Rows.Count != 1) return null;

            data._parameterName = parameterName;
            data._row = table.Rows[0];
            return data;
        }

        /// <summary>The value of column &lt;parameter&gt;&lt;mm&gt; (e.g. θet01) of the project's row.</summary>
        public double GetMonthValue(int month)
        {
            return (double)_row[_parameterName + month.ToString("00")];
        }

        /// <summary>Full path of the standard's file with the prefix for the calculation parameter; null when none.</summary>
        public string GetFileNameByCalculationParameterName(string prefix, string parameterName)
        {
            return DataReaderData.FileNameInfoData.GetFileNameByCalculationParameterName(_standardDirectory, SearchPattern, prefix, parameterName);
        }

        /// <summary>That file's table filtered to the project; null when it is missing or badly formed.</summary>
        public DataTable GetDataTableByCalculationParameterName(string prefix, string parameterName)
        {
            string fileName = GetFileNameByCalculationParameterName(prefix, parameterName);
            if (fileName == null) return null;
            DataReaderData reader = new DataReaderData(_document, fileName);
            return reader.GoodFormat ? reader.ToDataTable(_document) : null;
        }

        /// <summary>
        /// The rows of a data file, each captioned "parameter - row name"; rows are filtered to the
        /// project when a document is given for it. Empty when the file cannot be read.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, DataRow>> ReadEntries(Document document, string file, string prefix, Document projectFilter)
        {
            DataTable table = new DataReaderData(document, file).ToDataTable(projectFilter);
            if (table == null) yield break;
            string title = DataReaderData.FileNameInfoData.GetCalculationParameterName(file, prefix);
            foreach (DataRow row in table.Rows)
                yield return new KeyValuePair<string, DataRow>(title + " - " + row[0], row);
        }

        /// <summary>
        /// Shows the rows of the standard's files with the prefix (PD_, CP_HP_, ...); the user picks
        /// one and edits its values. OK writes them to Project Information (parameters the standard
        /// defines but the project lacks are created first) and returns Succeeded; Cancel returns
        /// Cancelled; no standard or no file returns Failed with a message. Needs an open transaction.
        /// </summary>
        public Result ManageData(string prefix, string configName)
        {
            if (_standardDirectory == null)
            {
                UtilitiesBE.ShowMessage("message009");
                return Result.Failed;
            }

            List<KeyValuePair<string, DataRow>> entries = new List<KeyValuePair<string, DataRow>>();
            foreach (string file in System.IO.Directory.GetFiles(_standardDirectory, SearchPattern).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileName(file).StartsWith(prefix, StringComparison.Ordinal))
                    entries.AddRange(ReadEntries(_document, file, prefix, null));
            }
            if (entries.Count == 0)
            {
                UtilitiesBE.ShowMessage("message007", new string[] { prefix });
                return Result.Failed;
            }

            ProjectInfo projectInfo = _document.ProjectInformation;
            using (FormNormativeData form = new FormNormativeData(configName, entries, projectInfo))
            {
                if (form.ShowDialog() != DialogResult.OK) return Result.Cancelled;

                List<KeyValuePair<string, string>> values = form.Values;
                ParameterDefinitions definitions = ParameterDefinitions.DeserializeXml(_uiApp, _standardDirectory,
                    "TransmitionBuiltInParameters.xml", "TransmitionBuiltInParameters.txt");
                if (definitions != null)
                    definitions.CreateParameters(definitions.Parameters.Where(d => values.Any(v => v.Key == d.Name) && ParameterUtilsAc.GetParameter(projectInfo, d.Name) == null));

                foreach (KeyValuePair<string, string> value in values)
                {
                    if (value.Value.Length > 0)
                        DataReaderData.SetDisplayValue(ParameterUtilsAc.GetParameter(projectInfo, value.Key), value.Value);
                }
            }
            return Result.Succeeded;
        }
    }
}
