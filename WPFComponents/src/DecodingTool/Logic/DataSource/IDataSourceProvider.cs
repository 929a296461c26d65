using System.Threading.Tasks;

namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Loads the data source for a particular database.
    /// </summary>
    /// <typeparam name="TDataSource">The type of the data source.</typeparam>
    public interface IDataSourceProvider<TDataSource> where TDataSource : IDataSource
    {
        /// <summary>
        /// Loads the data source asynchronous.
        /// </summary>
        /// <param name="databaseFilePath">The full path to the database.</param>
        /// <returns>Data source</returns>
        Task<TDataSource> LoadDataSourceAsync(string databaseFilePath);
    }
}
