using System.Collections.Generic;

namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Provides the data for row of a specified table.
    /// </summary>
    public interface IRowDataSource
    {
        /// <summary>
        /// Gets the cells of the row.
        /// </summary>
        /// <value>
        /// The cells of the row.
        /// </value>
        IDictionary<string, ICellDataSource> Cells
        {
            // Keyed by column name, so a lookup uses IColumnDataSource.Name.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the row is deleted.
        /// </summary>
        /// <value>
        /// true if the row is deleted; otherwise, false.
        /// </value>
        bool IsDeleted
        {
            // Deleted rows are still returned, so callers can show them marked.
            get;
        }
    }
}
