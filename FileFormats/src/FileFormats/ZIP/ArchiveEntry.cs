using System;
using System.IO;
using Data.Memory;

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
		BZip2 = 12,
        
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

	/// <summary>
	/// Represents ZIP archive entry, as read from the central directory of its archive.
	/// </summary>
	public class ArchiveEntry {
		/// <summary>
		/// Archive the entry belongs to; its data is read from there.
		/// </summary>
		private readonly Archive archive;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArchiveEntry"/> class.
		/// </summary>
		/// <param name="archive"> Archive holding the entry. </param>
		/// <param name="name"> Entry name, '/' separating its folders. </param>
		/// <param name="versionNeededToExtract"> Version needed to extract. </param>
		/// <param name="versionMadeBy"> Version made by. </param>
		/// <param name="method"> Compression method. </param>
		public ArchiveEntry( Archive archive, string name, ushort versionNeededToExtract, ushort versionMadeBy, CompressionMethod method ) {
			this.archive = archive;
			Name = name;
			CompressionMethod = method;
		}

		/// <summary>
		/// Gets the entry name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the compression method.
		/// </summary>
		public CompressionMethod CompressionMethod { get; private set; }

		/// <summary>
		/// Gets or sets the CRC-32 of the uncompressed data.
		/// </summary>
		public uint Crc { get; set; }

		/// <summary>
		/// Gets or sets the uncompressed size.
		/// </summary>
		public long Size { get; set; }

		/// <summary>
		/// Gets or sets the compressed size.
		/// </summary>
		public long CompressedSize { get; set; }

		/// <summary>
		/// Gets or sets the general purpose flags (see <see cref="GeneralBitFlags"/>).
		/// </summary>
		public int Flags { get; set; }

		/// <summary>
		/// Gets or sets the modification time in MS-DOS format.
		/// </summary>
		public uint DosTime { get; set; }

		/// <summary>
		/// Gets or sets the number of the disk the entry starts on.
		/// </summary>
		public uint DiskNumber { get; set; }

		/// <summary>
		/// Gets or sets the offset of the local header on its disk.
		/// </summary>
		public long Offset { get; set; }

		/// <summary>
		/// Gets or sets the external file attributes.
		/// </summary>
		public uint ExternalFileAttributes { get; set; }

		/// <summary>
		/// Gets the entry type: a name ending in a separator is a directory.
		/// </summary>
		public ArchiveEntryType Type {
			get {
				return Name.EndsWith( "/" ) || Name.EndsWith( "\\" ) ? ArchiveEntryType.Directory : ArchiveEntryType.File;
			}
		}

		/// <summary>
		/// Gets the modification time decoded from <see cref="DosTime"/>; fields out of range are
		/// brought to the nearest valid value.
		/// </summary>
		public DateTime ModifyTime {
			get {
				int second = (int)Math.Min( 59, 2 * ( DosTime & 0x1f ) );
				int minute = (int)Math.Min( 59, ( DosTime >> 5 ) & 0x3f );
				int hour = (int)Math.Min( 23, ( DosTime >> 11 ) & 0x1f );
				int month = (int)Math.Max( 1, Math.Min( 12, ( DosTime >> 21 ) & 0xf ) );
				int year = (int)( ( DosTime >> 25 ) & 0x7f ) + 1980;
				int day = Math.Max( 1, Math.Min( DateTime.DaysInMonth( year, month ), (int)( ( DosTime >> 16 ) & 0x1f ) ) );
				return new DateTime( year, month, day, hour, minute, second );
			}
		}

		/// <summary>
		/// Gets the entry data: stored data in place in the archive, deflated data inflated anew on
		/// each read.
		/// </summary>
		public MemoryRange Memory {
			get {
				return archive.GetData( this );
			}
		}
	}
}
