using System.Threading.Tasks;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// Store and load a decoding package from a decoding file.
    /// </summary>
    public interface IDecodingPackageModel
    {
        /// <summary>
        /// Asynchronously loads a decoding package from the specified decoding file path.
        /// </summary>
        /// <param name="decodingFilePath">The decoding file path.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task LoadDecodingPackageAsync(string decodingFilePath);

        /// <summary>
        /// Asynchronously saves the current <see cref="DecodingPackage" /> to specified decoding file path.
        /// </summary>
        /// <param name="decodingFilePath">The decoding file path.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task SaveDecodingFileAsync(string decodingFilePath);

        /// <summary>
        /// Gets the decoding package.
        /// </summary>
        DecodingPackage GetDecodingPackage();

    }
}
