using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using ClosedXML.Excel;

namespace MelreRel.Revit.Extentions.Export
{
    public static class Excel
    {
        /// <summary>The workbook the last export wrote.</summary>
        public static string LastExportedFile { get; private set; }

        /// <summary>
        /// Writes the table to a new workbook in the temporary folder, one row per table row under a
        /// header row, and opens it with the program the system has for workbooks.
        /// </summary>
        public static void ExportToExcel(DataTable table)
        {
            string name = string.IsNullOrEmpty(table.TableName) ? "Export" : table.TableName;
            string path = Path.Combine(Path.GetTempPath(), $"{name}_{DateTime.Now:yyyyMMdd_HHmmss_fff}.xlsx");
            using (XLWorkbook workbook = new XLWorkbook())
            {
                workbook.Worksheets.Add(table, name.Length > 31 ? name.Substring(0, 31) : name);
                workbook.SaveAs(path);
            }
            LastExportedFile = path;
            try
            {
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception)
            {
                // No program to show workbooks: the file stays where it was written.
            }
        }
    }
}
