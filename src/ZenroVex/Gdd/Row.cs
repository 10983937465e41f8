using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZenroVex.Gdd
{
    /// <summary>
    /// One data row of a sheet; every value is read by column name through Sheet.GetCell.
    /// </summary>
    public class Row
    {
        private Sheet sheet;
        private int index;

        public Row(Sheet sheet, int index)
        {
            this.sheet = sheet;
            this.index = index;
        }

        /// <summary>
        /// The same row as other, for a Category that stands for its first row.
        /// </summary>
        protected Row(Row other) : this(other.sheet, other.index)
        {
        }

        /// <summary>
        /// The cell text; null when the cell is empty or the column is unknown.
        /// </summary>
        public string ParseString(string column)
        {
            return sheet.GetCell(index, column);
        }

        public int ParseInt(string column, int defaultValue)
        {
            int value;
            if(!int.TryParse(ParseString(column), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
                return defaultValue;
            }
            return value;
        }

        public float ParseFloat(string column, float defaultValue)
        {
            float value;
            if(!float.TryParse(ParseString(column), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Splits the cell on the given separators only, so with none the whole cell is one item
        /// (inner spaces kept). An empty or missing cell gives no items.
        /// </summary>
        public IEnumerable<T> ParseSequence<T>(string column, Func<string, T> parser, char[] separators)
        {
            string value = ParseString(column);
            if(string.IsNullOrEmpty(value)) {
                return new T[0];
            }

            string[] items = separators.Length > 0 ? value.Split(separators) : new string[] { value };
            return items.Select(parser).ToList();
        }
    }
}
