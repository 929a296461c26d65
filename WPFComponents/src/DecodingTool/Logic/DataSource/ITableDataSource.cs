using System.Collections.Generic;

namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Provides the data for a specified table.
    /// </summary>
    public interface ITableDataSource
    {
        /// <summary>
        /// Gets the name of table.
        /// </summary>
        /// <value>
        /// The name of table.
        /// </value>
        string Name
        {
            get;
        }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        /// <value>
        /// The row count.
        /// </value>
        int RowCount
        {
            // Lets callers page through GetRows without reading every row.
            get;
        }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>
        /// The columns.
        /// </value>
        IEnumerable<IColumnDataSource> Columns
        {
            get;
        }

        /// <summary>
        /// Gets the rows, between specified range.
        /// </summary>
        /// <param name="index">The index of the first row.</param>
        /// <param name="count">The number of rows to return.</param>
        /// <param name="sortBy">The name of column to sort by.</param>
        /// <returns>Rows</returns>
        IEnumerable<IRowDataSource> GetRows(int index, int count, string sortBy);
    }
}
