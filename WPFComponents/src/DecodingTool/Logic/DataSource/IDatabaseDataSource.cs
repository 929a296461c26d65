using System.Collections.Generic;

namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Provides the data for a specified database.
    /// </summary>
    public interface IDatabaseDataSource : IDataSource
    {
        /// <summary>
        /// Gets the data for all the database's tables.
        /// </summary>
        /// <value>
        /// The data for all the database's tables.
        /// </value>
        IEnumerable<ITableDataSource> TableSource
        {
            // One entry for each table in the database.
            get;
        }
    }
}
