/*
 * Loads Google spreadsheet worksheets into string grids and passes them to subclasses.
 * Worksheet.Parse wraps each worksheet of a feed in a Sheet keyed by its title and hands the
 * dictionary to the virtual Parse. A Sheet reads its top row as normalized column names and the
 * rows below as a grid. Enumeration yields only rows that contain some text, GetCell reads a cell
 * by grid row and column name, and GetCategories groups the enumerated rows.
 */
using System.Collections.Generic;
using System.Linq;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using UnityEngine;

namespace ZenroVex.Gdd
{
    public class Sheet : IEnumerable<Row>
    {
        private string title;
        private Dictionary<string, int> header;
        private string[,] cells;
        private bool[] validRows;
        private List<Row> rows;

        public Sheet(WorksheetEntry entry)
        {
            title = entry.Title.Text;

            header = new Dictionary<string, int>();

            // The first pass finds the occupied bounds so the grid can be sized; the feed is
            // queried a second time below to fill it.
            int minRow = int.MaxValue;
            int minColumn = int.MaxValue;
            int maxRow = 0;
            int maxColumn = 0;
            foreach(CellEntry cell in entry.QueryCellFeed().Entries) {
                minRow = Mathf.Min(minRow, (int)cell.Row);
                minColumn = Mathf.Min(minColumn, (int)cell.Column);
                maxRow = Mathf.Max(maxRow, (int)cell.Row);
                maxColumn = Mathf.Max(maxColumn, (int)cell.Column);
            }
            // The header row is left out of the row count while the column span is inclusive:
            // cells in rows 1–4 and columns 2–5 give a 3×4 grid, and sheet row 2 becomes grid row
            // 0.
            cells = new string[maxRow - minRow, maxColumn - minColumn + 1];
            validRows = new bool[maxRow - minRow];
            foreach(CellEntry cell in entry.QueryCellFeed().Entries) {
                long row = cell.Row - minRow;
                int column = (int)cell.Column - minColumn;

                // add columns to header
                if(row == 0) {
                    // Names are lowercased with spaces removed, as in GetCell, so 'Item Name' and
                    // 'itemname' share a key. An empty or repeated name is warned about and
                    // skipped, which keeps the first one.
                    string columnName = cell.Value.ToLower().Replace(" ", string.Empty);
                    if(string.IsNullOrEmpty(columnName)) {
                        Warning("Empty column name", cell.Title.Text);
                        continue;
                    }

                    if(header.ContainsKey(columnName)) {
                        Warning("Duplicate column name", cell.Title.Text);
                        continue;
                    }

                    header.Add(columnName, column);
                } else {
                    cells[row - 1, column] = cell.Value;
                    if(!string.IsNullOrEmpty(cell.Value)) {
                        // Any non-empty cell marks its row as present; fully blank rows get no
                        // Row.
                        validRows[row - 1] = true;
                    }
                }
            }

            rows = new List<Row>();
            for(int i = 0; i < validRows.Length; i++) {
                if(validRows[i]) {
                    // Each Row is given the grid index i, so skipped blank rows leave gaps in the
                    // indices.
                    rows.Add(new Row(this, i));
                }
            }
        }

        public string Title { get { return title; } }

        private void Warning(string error)
        {
            Debug.LogWarningFormat("[{0}] {1}", title, error);
        }

        private void Warning(string error, string cell)
        {
            Debug.LogWarningFormat("[{0}] {1}: {2}", title, error, cell);
        }

        public string GetCell(int row, string columnName)
        {
            int index;

            columnName = columnName.ToLower().Replace(" ", string.Empty);

            // An unknown column logs a warning and returns null instead of throwing.
            if(!header.TryGetValue(columnName, out index)) {
                Warning("No column " + columnName);
                return null;
            }

            return cells[row, index];
        }

        #region IEnumerable 
        public IEnumerator<Row> GetEnumerator()
        {
            foreach(Row row in rows) {
                yield return row;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach(Row row in rows) {
                yield return row;
            }
        }
        #endregion


        /// <summary>
        /// A non-empty value from ParseString in the column opens a new group, and empty values
        /// extend the current group. Rows before the first non-empty value are dropped. For column
        /// values x, '', '', y the groups are [x, '', ''] and [y].
        /// </summary>
        public IEnumerable<Category> GetCategories(string column)
        {
            List<Category> categories = new List<Category>();
            List<Row> category = new List<Row>();
            foreach(Row row in this) {
                string value = row.ParseString(column);
                if(!string.IsNullOrEmpty(value)) {
                    if(category.Count > 0) {
                    categories.Add(new Category(category));
                        category.Clear();
                    }
                    category.Add(row);
                } else if(category.Count > 0) {
                    category.Add(row);
                }
            }
            if(category.Count > 0) {
                categories.Add(new Category(category));
            }

            return categories;
        }
    }

    public class Worksheet : ScriptableObject
    {
        public string spreadsheetId = string.Empty;

        public void Parse(WorksheetFeed feed)
        {
            Dictionary<string, Sheet> sheets = new Dictionary<string, Sheet>();
            foreach(AtomEntry entry in feed.Entries) {
                // Dictionary.Add throws if two worksheets share a title.
                sheets.Add(entry.Title.Text, new Sheet((WorksheetEntry)entry));
            }

            Parse(sheets);         
        }

        protected virtual void Parse(Dictionary<string, Sheet> sheets)
        {
        }
    }
}
