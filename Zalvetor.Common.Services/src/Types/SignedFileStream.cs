using System;
using System.IO;
using Zalvetor.Common.Services.Common;

namespace Zalvetor.Common.Services.Types
{
	/// <summary>
	/// Reads a file signed by <see cref="SigningService"/>: Signature is its trailing
	/// <see cref="SigningService.SIGNATURE_SIZE"/> bytes, and Length and Read cover only the content
	/// before them.
	/// </summary>
	public class SignedFileStream : FileStream
	{
		private readonly long _contentLength;

		public SignedFileStream(string path, FileMode mode, FileAccess access)
			: base(path, mode, access)
		{
			long fileLength = base.Length;
			_contentLength = Math.Max(0, fileLength - SigningService.SIGNATURE_SIZE);

			Signature = new byte[fileLength - _contentLength];
			base.Seek(_contentLength, SeekOrigin.Begin);
			int read = 0;
			while (read < Signature.Length)
			{
				int count = base.Read(Signature, read, Signature.Length - read);
				if (count == 0)
					break;
				read += count;
			}
			base.Seek(0, SeekOrigin.Begin);
		}

		public byte[] Signature { get; private set; }

		public override long Length
		{
			get { return _contentLength; }
		}

		public override int Read(byte[] array, int offset, int count)
		{
			long left = _contentLength - Position;
			if (left <= 0)
				return 0;
			return base.Read(array, offset, (int)Math.Min(count, left));
		}

		public override int ReadByte()
		{
			return Position < _contentLength ? base.ReadByte() : -1;
		}
	}
}
