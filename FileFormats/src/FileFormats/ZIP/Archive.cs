using System;
using System.IO;
using Data.Files;
using Data.Memory;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Services.IsolatedStorage;
using Services.Trace;
using Utils.Data;
using Utils.LongPaths;
using Utils.Streams;

namespace FileFormats.ZIP {
	/// <summary>
	/// Represents ZIP archive.
	/// </summary>
	public class Archive {
		/// <summary>
		/// Record signature to be used to recognize end of central directory record.
		/// </summary>
		private const int END_OF_CENTRAL_DIRECTORY_SIGNATURE = 0x06054b50;

		/// <summary>
		/// Record signature to be used to recognize central header record.
		/// </summary>
		private const int CENTRAL_HEADER_SIGNATURE = 0x02014B50;

		/// <summary>
		/// Record signature to be used to recognize local header record.
		/// </summary>
		private const int LOCAL_HEADER_SIGNATURE = 0x04034B50;

		/// <summary>
		/// Record signature to be used to recognize 64-bit extended attributes record.
		/// </summary>
		private const int CENTRAL_DIRECTORY_SIGNATURE_64_BIT_EXT = 0x06064B50;

		/// <summary>
		/// Represents minimum size of 64-bit extended attributes record.
		/// </summary>
		private const int CENTRAL_DIRECTORY_SIGNATURE_64_BIT_EXT_RECORD_BASE_SIZE = 56;

		/// <summary>
		/// Represents minimum size of end of central directory record.
		/// </summary>
		private const int END_OF_CENTRAL_RECORD_BASE_SIZE = 22;

		/// <summary>
		/// Represents minimum size of local header record.
		/// </summary>
		private const int LOCAL_HEADER_BASE_SIZE = 30;

		/// <summary>
		/// Represents size of central header record.
		/// </summary>
		private const uint CENTRAL_DIRECTORY_ENTRY_BASE_SIZE = 42;

		/// <summary>
		/// Represents the largest expansion that deflate compression can produce (1032:1).
		/// </summary>
		private const long DEFLATE_MAXIMUM_RATIO = 1032;

		/// <summary>
		/// Initializes a new instance of the  <see cref="Archive"/> class.
		/// </summary>
		/// <param name="path"> Archive file path. </param>
		public Archive( string path ) {
			// Split parts are looked for next to this path, named after the file name without its
			// extension.
			Stream stream = OpenFile( path );
			string directoryPath = LongPath.GetDirectoryName( path );
			string fileName = Path.GetFileNameWithoutExtension( path );
			ReadCentralDirecotry( stream, directoryPath, fileName );
		}

		/// <summary>
		/// Initializes a new instance of the  <see cref="Archive"/> class.
		/// </summary>
		/// <param name="node"> Node from data file backing card. </param>
		/// <param name="directoryPath"> Directory path of data file. </param>
		public Archive( Node node, string directoryPath ) {
			// The node name is used unchanged as the base name of split parts in directoryPath.
			Stream stream = OpenFile( node );
			string fileName = node.Name;
			ReadCentralDirecotry( stream, directoryPath, fileName );
		}

		/// <summary>
		/// Gets the entries.
		/// </summary>
		/// <value> The entries. </value>
		public ArchiveEntry[] Entries { get; private set; }

		/// <summary>
		/// Gets the archive files.
		/// </summary>
		/// <value> The archive files. </value>
		internal Stream[] ArchiveFiles { get; private set; }

		/// <summary>
		/// Opens the file.
		/// </summary>
		/// <param name="node"> The node. </param>
		/// <returns> Node stream. </returns>
		private static Stream OpenFile( Node node ) {
			Stream stream = node.Data;
			// All entries share these streams, and every read here seeks first, so nothing relies
			// on a stream's current position.
			return new SynchronizedStream( stream );
		}

		/// <summary>
		/// Opens the file.
		/// </summary>
		/// <param name="filePath"> The file path. </param>
		/// <returns> File stream from FileContainer. </returns>
		private static Stream OpenFile( string filePath ) {
			Stream stream = LongFile.OpenRead( filePath );
			// One chunk spanning the whole file, from 0 to its length.
			Stream memory = new MemoryRange( new Chunk[] { new Chunk( stream, 0, stream.Length ) } );
			return new SynchronizedStream( memory );
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <param name="zipEntry"> The zip entry. </param>
		/// <returns> The data. </returns>
		internal MemoryRange GetData( ArchiveEntry zipEntry ) {
			if( zipEntry.CompressionMethod == CompressionMethod.Deflated ) {
				// Extract the compressed file
				try {
					// Setup data chunk to read from
					uint diskNumber = zipEntry.DiskNumber;
					// LocateEntry checks the local header and returns the offset just past its
					// name and extra field, where the entry data starts.
					long position = LocateEntry( zipEntry );
					long compressedDataRemainingLength = zipEntry.CompressedSize;
					long extractedDataRemainingLength = zipEntry.Size;
					// Sizes over 1032 times the compressed size are refused. With integer
					// division, a 1,000-byte compressed entry may claim up to 1,032,999 bytes;
					// 2,000,000 gives 1937 > 1000 and throws.
					if( extractedDataRemainingLength < 0 || compressedDataRemainingLength < 0 ||
						extractedDataRemainingLength / DEFLATE_MAXIMUM_RATIO > compressedDataRemainingLength )
						throw new ZipException( "Entry size does not match compressed size" );

					var chunks = new System.Collections.Generic.List<Chunk>();

					// Assemble chunks upon required chunks
					while( compressedDataRemainingLength > 0 ) {
						// Data that runs past the end of one part continues at offset 0 of the
						// next disk.
						if( diskNumber >= ArchiveFiles.Length )
							throw new ZipException( "Entry data exceeds archive files" );
						Stream stream = ArchiveFiles[diskNumber];
						// Each chunk is capped by what is left of the current part.
						long chunkSize = Math.Min( compressedDataRemainingLength, stream.Length - position );
						if( chunkSize <= 0 )
							throw new ZipException( "Entry data exceeds archive files" );
						var chunk = new Chunk( stream, position, chunkSize );
						chunks.Add( chunk );

						// Clear position on all but first chunk
						position = 0;
						compressedDataRemainingLength -= chunkSize;
						diskNumber++;
					}

					// Initialize inflater
					var memory = new MemoryRange( chunks );
					// Inflater(true) reads raw deflate data with no zlib header, which is how ZIP
					// stores it.
					var inflaterStream = new InflaterInputStream( memory, new Inflater( true ) );

					// Separate inflated data to be stored on disk to save RAM
					Chunk chunkOut;
					// Entries over 512 MiB (536,870,912 bytes) are inflated into an isolated
					// storage file instead of a byte array.
					if( extractedDataRemainingLength > 512 * 1024 * 1024 ) {
						TraceService.Trace( TraceLevel.Info, "Extracting large compressed file..." );
						IsolatedPath isolatedPath = IsolatedStorageService.CreateIsolatedPath( "Zip" );
						IsolatedPath isolatedFilePath = IsolatedStorageService.CreateIsolatedFilePathExact( isolatedPath, Path.GetFileName( zipEntry.Name ) );
						IsolatedFileStream outputStream = IsolatedStorageService.CreateIsolatedFile( isolatedFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read );
						StreamUtil.CopyToStream( inflaterStream, outputStream );
						outputStream.Flush();
						// The chunk addresses the file from 0, independent of the stream position
						// left by the copy.
						chunkOut = new Chunk( outputStream, 0, extractedDataRemainingLength );
					} else {
						// Extract data from inflater into output memory
						byte[] decompressedData = new byte[extractedDataRemainingLength];
						inflaterStream.Read( decompressedData, 0, decompressedData.Length );

						// Build result
						var outputMemoryStream = new MemoryStream( decompressedData );
						chunkOut = new Chunk( outputMemoryStream, 0, extractedDataRemainingLength );
					}
					return new MemoryRange( new Chunk[] { chunkOut } );
				} catch( Exception ) {
					// Any failure in the deflated path, including the ZipExceptions thrown above,
					// reaches the caller, as in the stored path below.
					throw;
				}
			}
			// Stored data is returned in place as chunks of the archive streams, without copying.
			if( zipEntry.CompressionMethod == CompressionMethod.Stored ) {
				long position = LocateEntry( zipEntry );
				uint diskNumber = zipEntry.DiskNumber;
				long remainingSize = zipEntry.CompressedSize;
				var chunks = new System.Collections.Generic.List<Chunk>();
				while( remainingSize > 0 ) {
					if( diskNumber >= ArchiveFiles.Length )
						throw new ZipException( "Entry data exceeds archive files" );
					Stream stream = ArchiveFiles[diskNumber];
					long chunkSize = Math.Min( remainingSize, stream.Length - position );
					if( chunkSize <= 0 )
						throw new ZipException( "Entry data exceeds archive files" );
					chunks.Add( new Chunk( stream, position, chunkSize ) );
					position = 0;
					remainingSize -= chunkSize;
					diskNumber++;
				}

				return new MemoryRange( chunks );
			}
			// Deflate64, BZip2, WinZipAES and any other method throw here.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads the central directory.
		/// </summary>
		/// <param name="zipData"> The zip data. </param>
		/// <param name="path"> The path. </param>
		/// <param name="fileName"> The path. </param>
		private void ReadCentralDirecotry( Stream zipData, string path, string fileName ) {
			// Find and read End of Central Directory Record
			long eocr = LocateBlockWithSignature( zipData, END_OF_CENTRAL_DIRECTORY_SIGNATURE, zipData.Length, END_OF_CENTRAL_RECORD_BASE_SIZE, 0xffff );
			// The search runs backwards from the end over at most 0xffff bytes, the largest
			// archive comment. The returned position is just past the signature, so the next read
			// is the disk number.
			if( eocr < 0 )
				throw new ZipException( "Cannot find central directory" );

			zipData.Seek( eocr, SeekOrigin.Begin );
			uint thisDisk = Bits.ReadUInt16( zipData, Endianity.Little );
			uint cdDisk = Bits.ReadUInt16( zipData, Endianity.Little );
			ulong disKEntries = Bits.ReadUInt16( zipData, Endianity.Little ); // cdNumberOfRecordsOnThisDisk
			ulong entries = Bits.ReadUInt16( zipData, Endianity.Little ); // cdTotalNumberOfRecords
			ulong cdSize = Bits.ReadUInt32( zipData, Endianity.Little );
			var cdStart = (long)Bits.ReadUInt32( zipData, Endianity.Little );

			// Read ZIP64 extended attributes, if any
			if( cdStart == 0xffffffff ) {
				// 0xffffffff in the 32-bit start field marks a ZIP64 archive. The ZIP64 record is
				// searched backwards from the EOCD record.
				long zip64CdrLocation = LocateBlockWithSignature( zipData, CENTRAL_DIRECTORY_SIGNATURE_64_BIT_EXT, eocr, CENTRAL_DIRECTORY_SIGNATURE_64_BIT_EXT_RECORD_BASE_SIZE, (int)Math.Min( cdSize, (ulong)int.MaxValue ) );
				zipData.Seek( zip64CdrLocation, SeekOrigin.Begin );
				// First field after the signature is the record size, which is skipped.
				Bits.ReadUInt64( zipData, Endianity.Little ); // Zip64EndOfCentralDirectory
                Bits.ReadUInt16( zipData, Endianity.Little ); // VersionMadeBy
                Bits.ReadUInt16( zipData, Endianity.Little ); // VersionNeededToExtract
                Bits.ReadUInt32( zipData, Endianity.Little ); // NumberOfThisDisk
				// The 64-bit values replace those read from the EOCD record, while thisDisk keeps
				// its EOCD value.
				cdDisk = Bits.ReadUInt32( zipData, Endianity.Little );
                Bits.ReadUInt64( zipData, Endianity.Little ); // NumberOfEntriesOnThisDisk
				entries = Bits.ReadUInt64( zipData, Endianity.Little );
				cdSize = Bits.ReadUInt64( zipData, Endianity.Little );
				cdStart = Bits.ReadInt64( zipData, Endianity.Little );
			}

			// Get list of archive files 
			ArchiveFiles = new Stream[thisDisk + 1];
			// The opened file is always the last disk. Earlier disks are loaded from .z01 onwards.
			ArchiveFiles[thisDisk] = zipData;
			if( thisDisk > 0 )
				ReadArchiveFiles( path, fileName, thisDisk );

			// Central directory has to fit into the archive files
			if( cdDisk >= ArchiveFiles.Length )
				throw new ZipException( "Wrong central directory disk number" );
			// Each central entry takes at least 46 bytes (42 plus the 4-byte signature), so a
			// 4,600-byte archive set may hold at most 100 entries.
			long archiveLength = 0;
			foreach( Stream archiveFile in ArchiveFiles )
				archiveLength += archiveFile.Length;
			if( entries > (ulong)archiveLength / ( CENTRAL_DIRECTORY_ENTRY_BASE_SIZE + 4 ) )
				throw new ZipException( "Wrong number of central directory entries" );

			// Iterate entries
			Entries = new ArchiveEntry[entries];
			Stream directory /*cd*/ = ArchiveFiles[cdDisk];
			directory.Seek( cdStart, SeekOrigin.Begin );
			int i = 0;
			// Slots not reached by this loop stay null. With zero entries the array is empty.
			while( entries > 0 && cdSize > 0 ) {
				// Read signature
				if( Bits.ReadUInt32( directory, Endianity.Little ) != CENTRAL_HEADER_SIGNATURE )
					throw new ZipException( "Wrong Central Directory signature" );

				// Read entry
				ushort versionMadeBy = Bits.ReadUInt16( directory, Endianity.Little );
				ushort versionNeededToExtract = Bits.ReadUInt16( directory, Endianity.Little );
				ushort flags = Bits.ReadUInt16( directory, Endianity.Little );
                var method = (CompressionMethod)Bits.ReadUInt16( directory, Endianity.Little );
				uint dosTime = Bits.ReadUInt32( directory, Endianity.Little );
				uint crc = Bits.ReadUInt32( directory, Endianity.Little );
				long csize = Bits.ReadUInt32( directory, Endianity.Little );
				long size = Bits.ReadUInt32( directory, Endianity.Little );
				ushort nameLength = Bits.ReadUInt16( directory, Endianity.Little );
				ushort extraLength = Bits.ReadUInt16( directory, Endianity.Little );
				ushort commentLength = Bits.ReadUInt16( directory, Endianity.Little );
				uint diskNumber = Bits.ReadUInt16( directory, Endianity.Little );
                Bits.ReadUInt16( directory, Endianity.Little ); // InternalFileAttributes
				uint externalFileAttributes = Bits.ReadUInt32( directory, Endianity.Little );
				long offset = Bits.ReadUInt32( directory, Endianity.Little );

				// Read name
				var nameBuffer = new byte[nameLength];
				// Bit 0x800 of flags selects UTF-8 for the name; otherwise the OEM code page is
				// used.
				directory.Read( nameBuffer, 0, nameBuffer.Length );
				string entryName = ReadString( nameBuffer, flags );

				// Read Zip64 entry attributes (if any)
				int zip64extraLength = extraLength;
				// Each extra block is a 2-byte id, a 2-byte size, then that many data bytes.
				while( zip64extraLength > 0 ) {
					if( zip64extraLength < 4 )
                        throw new ZipException("Error reading ZIP64 central directory record.");
					ushort extraId = Bits.ReadUInt16( directory, Endianity.Little );
					ushort extraSize = Bits.ReadUInt16( directory, Endianity.Little );
					zip64extraLength -= 4 + extraSize;
					// Id 1 is the ZIP64 block. It holds only the fields whose 32-bit value is
					// saturated, in the order size, compressed size, offset, disk.
					if( extraId == 0x01 ) {
						if( size == 0xffffffff )
							size = Bits.ReadInt64( directory, Endianity.Little );
						if( csize == 0xffffffff )
							csize = Bits.ReadInt64( directory, Endianity.Little );
						if( offset == 0xffffffff )
							offset = Bits.ReadInt64( directory, Endianity.Little );
						if( diskNumber == 0xffff )
							diskNumber = (uint)Bits.ReadUInt32( directory, Endianity.Little );
					}
					else {
						directory.Seek( extraSize, SeekOrigin.Current );
					}
				}

				// The entry's disk must be one of the loaded parts before GetData indexes
				// ArchiveFiles.
				if( diskNumber >= ArchiveFiles.Length )
					throw new ZipException( "Wrong entry disk number" );

				// Initialize entry
				var entry = new ArchiveEntry( this, entryName, versionNeededToExtract, versionMadeBy, method ) {
					Crc = crc,
					Size = size,
					CompressedSize = csize,
					Flags = flags,
					DosTime = dosTime,
					DiskNumber = diskNumber,
					Offset = offset,
					ExternalFileAttributes = externalFileAttributes,
				};

				// Skip comment
				if( commentLength > 0 )
					directory.Seek( commentLength, SeekOrigin.Current );

				Entries[i++] = entry;

				// Move on to next entry
				cdSize += CENTRAL_DIRECTORY_ENTRY_BASE_SIZE + nameLength + extraLength + commentLength;
				entries--;

				// Handle end of stream
				if( directory.Length - directory.Position == 0 ) {
					// When the current part is exhausted, the central directory continues at
					// offset 0 of the next disk.
					if( cdDisk + 1 >= ArchiveFiles.Length )
						throw new ZipException( "Central directory exceeds archive files" );
					directory = ArchiveFiles[++cdDisk];
					directory.Seek( 0, SeekOrigin.Begin );
				}
			}
		}

		/// <summary>
		/// Reads the archive files.
		/// </summary>
		/// <param name="path"> The path. </param>
		/// <param name="fileName"> Name of the file. </param>
		/// <param name="diskNumber"> The disk number. </param>
		private void ReadArchiveFiles( string path, string fileName, uint diskNumber ) {
			// For diskNumber 2 and base "data", this opens data.z01 and data.z02 into slots 0 and
			// 1.
			for( int i = 0; i < diskNumber; i++ ) {
				string filePath = string.Format( "{0}.z{1:D2}", fileName, i + 1 );
				string fullFilePath = Path.Combine( path, filePath );
				if( !LongFile.Exists( fullFilePath ) )
					throw new ZipException( string.Format( "Archive file \"{0}\" does not exist", fullFilePath ) );

				ArchiveFiles[i] = OpenFile( fullFilePath );
			}
		}

		/// <summary>
		/// Locate block with signature.
		/// </summary>
		/// <param name="data"> Data stream. </param>
		/// <param name="signature"> The signature. </param>
		/// <param name="endLocation"> The end location. </param>
		/// <param name="minimumBlockSize"> Minimum size of the block. </param>
		/// <param name="maximumVariableData"> The maximum variable data. </param>
		/// <returns> Block offset , -1 if not found. </returns>
		private static long LocateBlockWithSignature( Stream data, int signature, long endLocation, int minimumBlockSize,
			int maximumVariableData ) {
			// The scan steps back one byte at a time, from endLocation - minimumBlockSize down to
			// at most maximumVariableData bytes lower, clamped at 0. For a 1,000-byte file and the
			// EOCD record, the first try is at 978.
			long index = endLocation - minimumBlockSize;
			if( index < 0 )
				return -1;

			long seekLimit = Math.Max( index - maximumVariableData, 0 );

			do {
				if( index < seekLimit )
					return -1;
				data.Seek( index--, SeekOrigin.Begin );
			}
			while( Bits.ReadUInt32( data, Endianity.Little ) != signature );
			// Position just after the 4-byte signature, not its start.
			return data.Position;
		}

		/// <summary>
		/// Locate archive entry data.
		/// </summary>
		/// <param name="entry"> Input archive entry. </param>
		/// <returns> Position of the entry data. </returns>
		private long LocateEntry( ArchiveEntry entry ) {
			// Seek to the beginning of the entry
			Stream stream = ArchiveFiles[entry.DiskNumber];
			stream.Seek( entry.Offset, SeekOrigin.Begin );

			// Verify signature
			if( Bits.ReadInt32( stream, Endianity.Little ) != LOCAL_HEADER_SIGNATURE )
				throw new ZipException( string.Format( "Wrong local header signature at offset 0x{0:X}", entry.Offset ) );

			Bits.ReadUInt16( stream, Endianity.Little ); // Version needed to extract
			ushort flags = Bits.ReadUInt16( stream, Endianity.Little );
			Bits.ReadUInt16( stream, Endianity.Little );
			Bits.ReadUInt16( stream, Endianity.Little );
			Bits.ReadUInt16( stream, Endianity.Little );
			Bits.ReadUInt32( stream, Endianity.Little ); // CRC
			uint csize = Bits.ReadUInt32( stream, Endianity.Little ); // Compressed size
			uint size = Bits.ReadUInt32( stream, Endianity.Little ); // Size
			// Name and extra lengths come from the local header, since its extra field may differ
			// in length from the central one.
			uint nameLength = Bits.ReadUInt16( stream, Endianity.Little ); // Filename length
			uint extraLength = Bits.ReadUInt16( stream, Endianity.Little ); // Extra fields length
			// Compare entries
			if( ( flags & 8 ) == 0 || size > 0 || csize > 0 ) {
				// When bit 3 (data descriptor) is set and both local sizes are 0, the real sizes
				// follow the data, so no comparison is made. 0xffffffff means the size is in a
				// ZIP64 extra field.
				if( size != entry.Size && size != 0xffffffff )
					throw new ZipException( string.Format( "Size mismatch between central header({0}) and local header({1})",
						entry.Size, size ) );
				if( csize != entry.CompressedSize && csize != 0xffffffff )
					throw new ZipException( string.Format(
						"Compressed size mismatch between central header({0}) and local header({1})", entry.CompressedSize, csize ) );
			}

			// Compute offset
			long offsetEntry = nameLength + extraLength;

			// Return position to the beginning of the zipData
			return ( entry.Offset + LOCAL_HEADER_BASE_SIZE ) + offsetEntry;
		}

		/// <summary>
		/// Reads the string.
		/// </summary>
		/// <param name="buffer"> The buffer. </param>
		/// <param name="flags"> The flags. </param>
		private static string ReadString( byte[] buffer, int flags ) {
			if( ( null == buffer ) || ( buffer.Length == 0 ) )
				return string.Empty;

			// Text encoding flags
			TextEncoding textEncoding = ( ( flags & 0x800 ) != 0 ) ? TextEncoding.UTF8 : TextEncoding.OEM;
			return TextOperations.ReadString( buffer, 0, buffer.Length, textEncoding );
		}
	}
}
