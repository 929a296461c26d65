using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Zalvetor.Common.Services.Interfaces;

namespace Zalvetor.Common.Services.Zip
{
	/// <summary>
	/// A zip file written through SharpZipLib's <see cref="ZipOutputStream"/>; the zip service adds
	/// the entries and Close completes the file.
	/// </summary>
	public class SharpZipLibFile : IZipFile
	{
		public ZipOutputStream ZipOutputStream { get; private set; }

		/// <summary>
		/// Creates the file at path, replacing one that is there.
		/// </summary>
		public void Create(string path, int level)
		{
			Create(path, false, level, false);
		}

		/// <summary>
		/// Creates the file at path. Zip64 is written for every entry when useZip64WhenSaving is
		/// set, otherwise only where an entry needs it. SharpZipLib writes new files only, so
		/// appending to an existing zip is not supported.
		/// </summary>
		public void Create(string path, bool useZip64WhenSaving, int level, bool append)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (append)
				throw new NotSupportedException("SharpZipLib cannot append to an existing zip file");

			ZipOutputStream = new ZipOutputStream(File.Create(path)) { IsStreamOwner = true };
			ZipOutputStream.SetLevel(Math.Max(0, Math.Min(9, level)));
			if (useZip64WhenSaving)
				ZipOutputStream.UseZip64 = UseZip64.On;
		}

		public void Close()
		{
			if (ZipOutputStream != null)
			{
				ZipOutputStream.Close();
				ZipOutputStream = null;
			}
		}
	}
}
