using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Reader of tab-separated text tables (UTF-8): a header row with the column names, then one
    /// row per record.
    /// </summary>
    public static class MyCSV
    {
        private const char Delimiter = '\t';

        /// <summary>
        /// Reads <paramref name="fileName"/> into one dictionary per data row, column name to cell
        /// text. Every column of the file is returned; a requested column the file lacks is
        /// present with null. Empty cells (and cells missing at the end of a short row) are null.
        /// Blank lines are skipped. Returns null when the file does not exist.
        /// </summary>
        public static List<Dictionary<string, object>> ReadFile(string fileName, List<string> columns)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            var rows = new List<Dictionary<string, object>>();
            string[] header = null;

            foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }

                string[] cells = line.Split(Delimiter);
                if (header == null)
                {
                    header = new string[cells.Length];
                    for (int i = 0; i < cells.Length; i++)
                    {
                        header[i] = cells[i].Trim();
                    }
                    continue;
                }

                var row = new Dictionary<string, object>();
                for (int i = 0; i < header.Length; i++)
                {
                    string cell = i < cells.Length ? cells[i].Trim() : "";
                    row[header[i]] = cell.Length == 0 ? null : cell;
                }
                if (columns != null)
                {
                    foreach (string column in columns)
                    {
                        if (!row.ContainsKey(column))
                        {
                            row.Add(column, null);
                        }
                    }
                }
                rows.Add(row);
            }

            return rows;
        }
    }
}
