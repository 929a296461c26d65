using Zalvetor.Logger;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Zalvetor.Common.Services.Interfaces;
using Zalvetor.Common.Services.Zip;
using ICSharpCode.SharpZipLib.Zip;

namespace Zalvetor.Common.Services.Common.Zip
{
	/// <summary>
	/// The Zip implementation of the Zip service - a utility class to help
	/// with zip file creation.
	/// This Service uses the SharpZipLib for zipping functionality.
	/// </summary>
	/// <remarks>
	/// Exceptions that could rise:
	/// * ArgumentException Level is not in an acceptable range.
	/// * ArgumentNullException Path or directory paramter is null 
	/// * FileNotFoundException File path could not be found or file/stream does not exists
	/// * IOException
	/// *** All other exceptions that might rise from File operation      
	/// </remarks>
	public class ZipService : IZipService
	{
		private ZipProgressHandler _eventProgressHandler;
		private ZipFinish _eventZipFinish;
		readonly ILogger _logger;
		private long _folderSize;
		private long _overallRead;
		private int _prevProg;
		
		public ZipService()
		{
			_logger = LoggerService.GetLogger("ZipService");
		}

		/// <summary>
		/// Stores files in the Zip container 
		/// </summary>
		/// <param name="directory">the directory to compress</param>
		/// <param name="output">the outputed file</param>
		/// <exception cref="ArgumentException">the output file is empty</exception>
		public void Store(string directory, string output)
		{
			Zip(directory, default(CancellationToken), output, 0);
		}

		/// <summary>
		/// Stores files in the Zip container 
		/// </summary>
		public void Store(string directory, CancellationToken cancelToken, string output)
		{
			Zip(directory, cancelToken, output, 0);
		}

		/// <summary>
		/// Stores the files in the Zip container 
		/// </summary>
		/// <param name="directory">The directory to compress.</param>
		/// <param name="cancelToken">The cancel token.</param>
		/// <param name="zipFile">The zip file to use</param>
		public void Store( string directory, CancellationToken cancelToken, IZipFile zipFile )
		{
			SharpZipLibFile zipfile = zipFile as SharpZipLibFile;
			if ( zipfile == null )
			{
				throw new InvalidOperationException("Zip type doesn't match the current zip service");
			}
			int folderOffset = directory.Length + (directory.EndsWith("\\") ? 0 : 1);
			CompressFolder(directory, zipfile.ZipOutputStream, folderOffset, cancelToken);			
		}


		/// <summary>
		/// Zips the specified directory, deflating it with the desired Compression Level Value
		/// </summary>
		/// <param name="directory">The directory to compress.</param>
		/// <param name="level">The level of compression.9 = Highest, 3- normal</param>
		/// <param name="output">The outputed file.</param>
		public void Zip(string directory, string output, int level = 9)
		{
			Zip(directory, default(CancellationToken), output, level);
		}

		/// <summary>
		/// Zips the specific directory deflating it with the desired Compression Level Value.
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="cancelToken"></param>
		/// <param name="output"></param>
		/// <param name="level"></param>
		public void Zip(string directory, CancellationToken cancelToken, string output, int level = 9)
		{
			//Limit the Compression Level
			if (level > 9)
			{
				level = 9;
			}
			//Limit the Compression Level
			if (level < 0)
			{
				level = 0;
			}
			Zip(directory, output, level, cancelToken);
		}


		/// <summary>
		/// Creates a zip service zip file based on the current implementation.
		/// </summary>
		/// <param name="path">The file's path.</param>
		/// <param name="level">The level.</param>
		public IZipFile CreateZipFile(string path, int level = 9)
		{
			SharpZipLibFile zipfile = new SharpZipLibFile();
			zipfile.Create(path, level);
			return zipfile;
		}




		/// <summary>
		/// Create or Get ZipFile Method.
		/// </summary>
		/// <param name="path">Path for the ZipFile</param>
		/// <param name="useZip64WhenSaving">Not used by this implementation.</param>
		/// <param name="level">Compression Level.</param>
		/// <returns>The Newly created IZip File Interface instance.</returns>
		public IZipFile CreateOrGetZipFile(string path, bool useZip64WhenSaving, int level = 9)
		{
			SharpZipLibFile zipfile = new SharpZipLibFile();
			zipfile.Create(path, false, level, false);
			return zipfile;
		}

		
		private void Zip(string directory, string output, int level, CancellationToken cancelToken)
		{
			using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(output)))
			{
				zipStream.SetLevel(level);
				int folderOffset = directory.Length + (directory.EndsWith("\\") ? 0 : 1);
				CompressFolder(directory, zipStream, folderOffset, cancelToken);
				zipStream.IsStreamOwner = true;
				zipStream.Close();
			}
			//Handles Whether Cancelation was requested, Finish was achived or any other failure side effect.
			RaiseFinish(cancelToken.IsCancellationRequested);
		}

		void CompressFolder(string pathToCompress, ZipOutputStream zipStream, int folderOffset, CancellationToken cancelToken)
		{
			var files = Directory.GetFiles(pathToCompress);
			bool isRoot = pathToCompress.Length + (pathToCompress.EndsWith("\\") ? 0 : 1) == folderOffset;
			if (isRoot)
			{
				_folderSize = GetFolderSize(pathToCompress);
				_overallRead = 0;
				_prevProg = 0;
			}
			DateTime? dateTime = null;
			long size = 0;
			foreach (string filename in files)
			{
				// Stop the operation if the user requested cancellation
				if (cancelToken.IsCancellationRequested)
					return;

				try
				{
					size = 0;
					dateTime = null;
					FileInfo fileInfo = new FileInfo(filename);
					size = fileInfo.Length;
					dateTime = fileInfo.LastWriteTime;
				}
				catch (Exception ex)
				{
					_logger.WriteError("Failed to read file metadata: {0}, Error: {1}", filename, ex);
				}
				
				string entryName = filename.Substring(folderOffset);
				entryName = ZipEntry.CleanName(entryName);

				byte[] buffer = new byte[8192];
				using (var fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None))
				{
					var fileSize = fs.Length;
					if (size == fileSize )
					{

						ZipEntry newEntry = new ZipEntry(entryName) { Size = fileSize, IsUnicodeText = true };

						if (dateTime.HasValue)
						{
							newEntry.DateTime = dateTime.Value;
						}
						if (zipStream.GetLevel() == 0)
						{
							newEntry.CompressionMethod = CompressionMethod.Stored;
						}
						zipStream.PutNextEntry(newEntry);
						int sourceBytes;
						do
						{
							sourceBytes = fs.Read(buffer, 0, buffer.Length);
							zipStream.Write(buffer, 0, sourceBytes);
							_overallRead += sourceBytes;
							var percent = 0;
							if (_folderSize != 0)
							{
								percent = Convert.ToInt32((double) _overallRead/(double) _folderSize*100);
							}
							if (_prevProg != percent)
							{
								_prevProg = percent;
								RaiseProgress(percent);
							}
						} while (sourceBytes != 0);

						zipStream.Flush();
						zipStream.CloseEntry();
						
					}
				}
			}

			string[] folders = Directory.GetDirectories(pathToCompress);
			foreach (string folder in folders)
			{
				CompressFolder(folder, zipStream, folderOffset,cancelToken);
			}
			if (isRoot)
				RaiseProgress(100);
		}

		private static long GetFolderSize(string folder)
		{
			long size = 0;
			try
			{
				if(!Directory.Exists(folder)) return size;


				try
				{
					foreach (string filename in Directory.GetFiles(folder))
						if (File.Exists(filename))
						{
							var fileInfo = new FileInfo(filename);
							size += fileInfo.Length;
						}
					foreach (string folderName in Directory.GetDirectories(folder))
						size += GetFolderSize(folderName);
				}
				catch (NotSupportedException e)
				{
					Console.WriteLine("Unable to calculate folder size: {0}", e.Message);
				}
			}
			catch (UnauthorizedAccessException e)
			{
				Console.WriteLine("Unable to calculate folder size: {0}", e.Message);
			}
			return size;
		}
		private void RaiseProgress(int percent)
		{
			if (_eventProgressHandler != null)
			{
				_eventProgressHandler(percent);
			}
		}
		private void RaiseFinish(bool isCancelled)
		{
			if ( _eventZipFinish != null )
			{
				_eventZipFinish( isCancelled );
			}
		}

		/// <summary>
		/// Occurs when [progress].
		/// </summary>
		public event ZipProgressHandler Progress
		{
			add { _eventProgressHandler += value; }
			remove { _eventProgressHandler -= value; }
		}

		/// <summary>
		/// Occurs when [finish].
		/// </summary>
		public event ZipFinish Finish
		{
			add { _eventZipFinish += value; }
			remove { _eventZipFinish -= value; }
		}
	}
}
