using System;

namespace FileFormats.ZIP {
	/// <summary>
	/// Represents error that occurs while reading ZIP archive.
	/// </summary>
	public class ZipException : Exception {
		/// <summary>
		/// Initializes a new instance of the <see cref="ZipException"/> class.
		/// </summary>
		/// <param name="message"> Error message. </param>
		public ZipException( string message ) : base( message ) {
		}
	}
}
