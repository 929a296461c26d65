using System.Threading;

namespace Zalvetor.Common.Services.Interfaces
{
	/// <summary>
	/// Zips folders into zip files; Progress reports the percent done and Finish tells whether the
	/// run was cancelled.
	/// </summary>
	public interface IZipService
	{
		/// <summary>
		/// Stores the folder uncompressed into the output file.
		/// </summary>
		void Store(string directory, string output);

		void Store(string directory, CancellationToken cancelToken, string output);

		/// <summary>
		/// Stores the folder into a zip file made by <see cref="CreateZipFile"/>; the caller closes it.
		/// </summary>
		void Store(string directory, CancellationToken cancelToken, IZipFile zipFile);

		/// <summary>
		/// Deflates the folder into the output file at the level given (0 stores, 9 is the highest).
		/// </summary>
		void Zip(string directory, string output, int level = 9);

		void Zip(string directory, CancellationToken cancelToken, string output, int level = 9);

		IZipFile CreateZipFile(string path, int level = 9);

		IZipFile CreateOrGetZipFile(string path, bool useZip64WhenSaving, int level = 9);

		event ZipProgressHandler Progress;

		event ZipFinish Finish;
	}
}
