namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Represents the data source used to interpret the bytes of a specified database.
    /// </summary>
    public interface IDataSource
    {
        /// <summary>
        /// Gets the full path to the database used as a data source..
        /// </summary>
        /// <value>
        /// The full path to the database used as a data source.
        /// </value>
        string FilePath
        {
            // Full path; also serves as the key for loading through the data source provider.
            get;
        }
    }
}
