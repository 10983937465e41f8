using System.Collections.Generic;

namespace ZenroVex.Gdd
{
    /// <summary>
    /// Rows grouped under a header row (see Sheet.GetCategories). As a Row it is the header row;
    /// it enumerates all its rows, the header row first.
    /// </summary>
    public class Category : Row, IEnumerable<Row>
    {
        private List<Row> rows;

        /// <summary>
        /// The list is copied, because the caller reuses it for the next category.
        /// </summary>
        public Category(List<Row> rows) : base(rows[0])
        {
            this.rows = new List<Row>(rows);
        }

        public IEnumerator<Row> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return rows.GetEnumerator();
        }
    }
}
