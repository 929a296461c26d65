namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// Represents the decoding model.
    /// </summary>
    public interface IDecodingModel
    {
        /// <summary>
        /// Loads the the decoding base data from the specified database file.
        /// </summary>
        /// <param name="databaseFilePath">The full path to the database.</param>
        void LoadDatabase(string databaseFilePath);
    }
}
