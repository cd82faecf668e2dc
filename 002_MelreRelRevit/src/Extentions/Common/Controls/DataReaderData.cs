using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using MelreRel.ElementUtils;
using MelreRel.Revit.UnitUtilities;

namespace MelreRel.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// One normative data table of the library (PV_A_, CP_ and PD_ files of a calculation standard).
    ///
    /// File format: UTF-8 text, one row per line, cells separated by TAB. Lines starting with '#'
    /// and empty lines are comments. The first other line is the header row with the column
    /// names; every later line is a data row with at most as many cells as the header (missing
    /// cells are empty). Numbers use '.' as decimal separator and are given in display units
    /// (°C, m, m², W, W/m², degrees); a column whose non-empty cells are all numbers is typed
    /// double, every other column is text. Yes/No values are written 1 or 0.
    ///
    /// File name: &lt;prefix&gt;&lt;calculation parameter&gt;[ - &lt;description&gt;].txt, e.g.
    /// "PV_A_θet.txt" holds the table of θet, "PD_Project data.txt" the data "Project data". The
    /// name between the prefix and the extension (or " - ") is the calculation parameter.
    ///
    /// Project filter (ToDataTable with a document; UseProjectInfoFilter in the dialogs): a column
    /// whose name is a text parameter of Project Information filters the rows. A row is kept when
    /// its cell is empty or equals the parameter's value (trimmed, case ignored). A parameter that
    /// is missing or empty filters nothing.
    /// </summary>
    public class DataReaderData
    {
        public class FileNameInfoData
        {
            /// <summary>
            /// Full path of the file in the directory that matches the pattern, starts with the
            /// prefix and belongs to the calculation parameter; null when there is none.
            /// </summary>
            public static string GetFileNameByCalculationParameterName(string directory, string searchPattern, string fileNamePrefix, string parameterName)
            {
                if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory)) return null;
                return Directory.GetFiles(directory, searchPattern ?? "*.txt")
                    .OrderBy(f => f, StringComparer.Ordinal)
                    .FirstOrDefault(f => Path.GetFileName(f).StartsWith(fileNamePrefix, StringComparison.Ordinal)
                                         && GetCalculationParameterName(f, fileNamePrefix) == parameterName);
            }

            /// <summary>The calculation parameter the file name declares after the prefix.</summary>
            public static string GetCalculationParameterName(string fileName, string fileNamePrefix)
            {
                string name = Path.GetFileNameWithoutExtension(fileName).Substring(fileNamePrefix.Length);
                int separator = name.IndexOf(" - ", StringComparison.Ordinal);
                return separator < 0 ? name : name.Substring(0, separator);
            }
        }

        private readonly List<string> _columns = new List<string>();
        private readonly List<string[]> _rows = new List<string[]>();

        public DataReaderData(Document doc, string fullFileName)
        {
            FullFileName = fullFileName;
            if (string.IsNullOrEmpty(fullFileName) || !File.Exists(fullFileName)) return;

            foreach (string line in File.ReadAllLines(fullFileName))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                string[] cells = line.Split('\t').Select(c => c.Trim()).ToArray();
                if (_columns.Count == 0)
                    _columns.AddRange(cells);
                else
                    _rows.Add(cells);
            }

            GoodFormat = _columns.Count > 0
                         && _columns.All(c => c.Length > 0)
                         && _columns.Distinct().Count() == _columns.Count
                         && _rows.All(r => r.Length <= _columns.Count);
        }

        public string FullFileName { get; }

        /// <summary>True when the file exists and has a valid header and rows.</summary>
        public bool GoodFormat { get; }

        /// <summary>
        /// The table with numeric columns typed double and empty cells DBNull; with a document the
        /// rows are filtered to its project information (see the class comment). Null when the
        /// format is bad.
        /// </summary>
        public DataTable ToDataTable(Document doc)
        {
            if (!GoodFormat) return null;

            DataTable table = new DataTable(Path.GetFileNameWithoutExtension(FullFileName));
            for (int i = 0; i < _columns.Count; i++)
            {
                bool numeric = _rows.All(r => i >= r.Length || r[i].Length == 0 || TryParse(r[i], out _));
                table.Columns.Add(_columns[i], numeric ? typeof(double) : typeof(string));
            }

            foreach (string[] cells in _rows.Where(r => !IsFilteredOut(doc, r)))
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < cells.Length; i++)
                {
                    if (cells[i].Length == 0) continue;
                    if (table.Columns[i].DataType == typeof(double))
                    {
                        TryParse(cells[i], out double value);
                        row[i] = value;
                    }
                    else row[i] = cells[i];
                }
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>True when a text parameter of the project information rules the row out.</summary>
        private bool IsFilteredOut(Document doc, string[] cells)
        {
            if (doc == null) return false;
            for (int i = 0; i < cells.Length; i++)
            {
                Parameter parameter = ParameterUtilsAc.GetParameter(doc.ProjectInformation, _columns[i]);
                if (parameter == null || parameter.StorageType != StorageType.String) continue;
                string value = (parameter.AsString() ?? "").Trim();
                if (value.Length > 0 && cells[i].Length > 0 && !string.Equals(value, cells[i], StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        internal static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The parameter's value as display text (display units, '.' decimals); "" without value.</summary>
        internal static string GetDisplayValue(Parameter parameter)
        {
            return Convert.ToString(BidBrowserModify2.GetCellValue(parameter), CultureInfo.InvariantCulture) ?? "";
        }

        /// <summary>
        /// Writes a display value (text or number in display units; Yes/No also as yes, no, true,
        /// false) to the parameter in internal units. False when it cannot be set.
        /// </summary>
        internal static bool SetDisplayValue(Parameter parameter, object value)
        {
            if (parameter == null || value == null || value is DBNull) return false;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    return parameter.Set(text);
                case StorageType.Integer:
                    if (bool.TryParse(text, out bool flag) || text.Equals("yes", StringComparison.OrdinalIgnoreCase) || text.Equals("no", StringComparison.OrdinalIgnoreCase))
                        return parameter.Set(flag || text.Equals("yes", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
                    return TryParse(text, out double integer) && parameter.Set((int)Math.Round(integer));
                case StorageType.Double:
                    return TryParse(text, out double number) && parameter.Set(number.Parameter_DUT_ToApi(parameter));
                default:
                    return false;
            }
        }
    }
}
