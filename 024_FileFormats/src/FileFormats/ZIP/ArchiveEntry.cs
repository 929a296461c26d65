using System.IO;

namespace FileFormats.ZIP {

	/// <summary>
	/// General flags of archive entry.
	/// </summary>
	[System.Flags]
	public enum GeneralBitFlags {
		/// <summary>
		/// Archive entry is encrypted.
		/// </summary>
		Encrypted = 0x01,

		/// <summary>
		/// Represents compression method.
		/// </summary>
		Method = 0x06,

		/// <summary>
		/// Descriptor flag.
		/// </summary>
		Descriptor = 0x08,

		/// <summary>
		/// Reserved pkware flag.
		/// </summary>
		ReservedPKware4 = 0x0010,

		/// <summary>
		/// Archive entry is compresed using patch data.
		/// </summary>
		Patched = 0x20,

		/// <summary>
		/// Archive entry is compressed using strong encryption.
		/// </summary>
		StrongEncryption = 0x40,
		
		/// <summary>
		/// Unused flag.
		/// </summary>
		Unused7 = 0x80,
		
		/// <summary>
		/// Unused flag.
		/// </summary>
		Unused8 = 0x100,
		
		/// <summary>
		/// Unused flag.
		/// </summary>
		Unused9 = 0x200,
		
		/// <summary>
		/// Unused flag.
		/// </summary>
		Unused10 = 0x400,
		
		/// <summary>
		/// Text file encoding allows unicode.
		/// </summary>
		UnicodeText = 0x800,

		/// <summary>
		/// Enhanced compress flag.
		/// </summary>
		EnhancedCompress = 0x1000,

		/// <summary>
		/// Header masking flag.
		/// </summary>
		HeaderMasked = 0x2000, //Selective encryption of central or local header.

        /// <summary>
        /// Reserved pkware flag.
        /// </summary>
		ReservedPkware14 = 0x4000,

        /// <summary>
        /// Reserver pkware flag.
        /// </summary>
		ReservedPkware15 = 0x8000
	}

	/// <summary>
	/// Archive entry compression method.
	/// </summary>
	public enum CompressionMethod {
		/// <summary>
		/// Marks archive entry as not compressed.
		/// </summary>
		Stored = 0,

		/// <summary>
		/// Deflation algorithm.
		/// </summary>
		Deflated = 8,

		/// <summary>
		/// Deflation64 algorithm.
		/// </summary>
		Deflate64 = 9,

		/// <summary>
		/// Bzip2 algorithm.
		/// </summary>
		BZip2 = 11,
        
        /// <summary>
        /// WinZip AES Encryption.
        /// </summary>
        WinZipAES = 99
	}

	/// <summary>
	/// Archive entry type.
	/// </summary>
	public enum ArchiveEntryType {
		/// <summary>
		/// Represents file.
		/// </summary>
		File,

		/// <summary>
		/// Represents directory.
		/// </summary>
		Directory
	}
}
