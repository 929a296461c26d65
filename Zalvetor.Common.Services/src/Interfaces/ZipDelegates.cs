namespace Zalvetor.Common.Services.Interfaces
{
	/// <summary>
	/// Reports the percent of the folder's bytes zipped so far.
	/// </summary>
	public delegate void ZipProgressHandler(int percent);

	/// <summary>
	/// Raised when a zip run ends; isCancelled tells whether it was stopped early.
	/// </summary>
	public delegate void ZipFinish(bool isCancelled);
}
