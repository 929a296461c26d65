namespace Zalvetor.Common.Services.Interfaces
{
	/// <summary>
	/// A zip file open for writing; Close completes it.
	/// </summary>
	public interface IZipFile
	{
		void Close();
	}
}
