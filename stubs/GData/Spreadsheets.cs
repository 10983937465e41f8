// Stand-in for the Google Sheets API (Google.GData.Spreadsheets): a spreadsheet is a folder of CSV files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Google.GData.Client;

namespace Google.GData.Spreadsheets
{
    /// <summary>
    /// Asks for the worksheets of the spreadsheet whose key is the path of its folder. Visibility
    /// and projection are accepted and ignored.
    /// </summary>
    public class WorksheetQuery
    {
        internal readonly string key;

        public WorksheetQuery(string key, string visibility, string projection)
        {
            this.key = key;
        }
    }

    public class SpreadsheetsService
    {
        public SpreadsheetsService(string applicationName)
        {
        }

        /// <summary>
        /// One worksheet per *.csv file of the folder, ordered by file name and titled by the file
        /// name without its extension. A missing folder throws DirectoryNotFoundException.
        /// </summary>
        public WorksheetFeed Query(WorksheetQuery query)
        {
            string[] files = Directory.GetFiles(query.key, "*.csv");
            Array.Sort(files, StringComparer.Ordinal);

            WorksheetFeed feed = new WorksheetFeed();
            foreach (string file in files) {
                feed.Entries.Add(new WorksheetEntry(file));
            }
            return feed;
        }
    }

    public class WorksheetFeed : AtomFeed
    {
    }

    public class WorksheetEntry : AtomEntry
    {
        private readonly string path;

        internal WorksheetEntry(string path)
        {
            this.path = path;
            Title.Text = Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Reads the file (again on every call): one CellEntry per non-empty cell, row by row.
        /// </summary>
        public CellFeed QueryCellFeed()
        {
            CellFeed feed = new CellFeed();
            List<List<string>> rows = Csv.Parse(File.ReadAllText(path));
            for (int row = 0; row < rows.Count; row++) {
                for (int column = 0; column < rows[row].Count; column++) {
                    if (rows[row][column].Length > 0) {
                        feed.Entries.Add(new CellEntry((uint)row + 1, (uint)column + 1, rows[row][column]));
                    }
                }
            }
            return feed;
        }
    }

    public class CellFeed : AtomFeed
    {
    }

    /// <summary>
    /// A cell with 1-based Row and Column, titled like "B3".
    /// </summary>
    public class CellEntry : AtomEntry
    {
        internal CellEntry(uint row, uint column, string value)
        {
            Row = row;
            Column = column;
            Value = value;

            string letters = string.Empty;
            for (uint c = column; c > 0; c = (c - 1) / 26) {
                letters = (char)('A' + (c - 1) % 26) + letters;
            }
            Title.Text = letters + row;
        }

        public uint Row { get; }

        public uint Column { get; }

        public string Value { get; }
    }

    /// <summary>
    /// Comma-separated values: a field in double quotes may hold commas and line breaks, and ""
    /// inside it is one quote. Line breaks are \n or \r\n (kept as \n inside a quoted field).
    /// </summary>
    internal static class Csv
    {
        public static List<List<string>> Parse(string text)
        {
            text = text.Replace("\r\n", "\n");
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (quoted) {
                    if (c != '"') {
                        field.Append(c);
                    } else if (i + 1 < text.Length && text[i + 1] == '"') {
                        field.Append('"');
                        i++;
                    } else {
                        quoted = false;
                    }
                } else if (c == '"') {
                    quoted = true;
                } else if (c == ',') {
                    row.Add(field.ToString());
                    field.Clear();
                } else if (c == '\n') {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                } else {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0) {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
