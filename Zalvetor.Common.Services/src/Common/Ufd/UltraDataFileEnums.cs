namespace Zalvetor.Common.Services.Common.Ufd
{
	/// <summary>
	/// Represents supported UFD container types.
	/// </summary>
	public enum UfdType
	{
		/// <summary> Binary UFD file</summary>
		Binary,

		/// <summary> UFD zip container</summary>
		ZIP,

		/// <summary> UFD zip folder container</summary>
		ZIPFolder,

		/// <summary> UFD tar folder container - UNIX standard compression</summary>
		TARFolder,

		/// <summary> UFD plain folder container</summary>
		Folder,

		/// <summary> UFD zip container holding only selected files</summary>
		SelectiveZip,

		/// <summary> The name .ufd files and the loaders give Binary</summary>
		Image = Binary,

		/// <summary> The name .ufd files and the loaders give ZIP</summary>
		Zip = ZIP,

		/// <summary> The name .ufd files and the loaders give TARFolder</summary>
		Tar = TARFolder
	}


	/// <summary>
	/// Supported hash functions for cryptographic computations.
	/// </summary>
	public enum HashFunction
	{
		/// <summary>
		/// MD5 hash function
		/// </summary>
		MD5,

		/// <summary>
		/// SHA-256 hash function
		/// </summary>
		SHA256
	}
}
