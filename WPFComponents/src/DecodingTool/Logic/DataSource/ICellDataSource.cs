namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Provides the data for row, column and cell of a table.
    /// </summary>
    public interface ICellDataSource
    {
        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        IColumnDataSource Column
        {
            // The column this cell belongs to; its decoding functions decide how Value is read.
            get;
        }
        
        /// <summary>
        /// Gets the value at specified row and column.
        /// </summary>
        /// <returns>
        /// The value at specified row and column.
        /// </returns>
        string Value
        {
            // Raw cell text as read from the database, before any decoding.
            get;
        }
    }
}
