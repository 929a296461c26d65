using System;
using System.Xml;
using System.Text;
using System.IO;

namespace FileFormats.DALRARIO
{
	/// <summary>
	/// Miscallaneous Utility Functions that are valid for ALL platforms
	/// </summary>
	public static class SafeUtils
	{
		/// <summary>
		/// NUL character. RestoreStringFromStream stops when it decodes this value, which matches
		/// the two zero bytes that WriteStringToStream appends.
		/// </summary>
		private static readonly char chDelimiter = Convert.ToChar(0);

		/// <summary>
		/// Creates XML serializable element of Name and SimpleVariable as element's content
		/// </summary>
		public static XmlElement SimpleVariableToXmlElement(XmlDocument _doc, string _name, object _val, bool _bSaveType)
		{
			if ( _doc == null || _name == null )
				return null;

			XmlElement eItem = _doc.CreateElement( _name );

			// The type attribute holds the runtime type's full name, for example "System.Int32". A
			// null value gets neither the attribute nor any text, only an empty element.
			if ( _bSaveType && _val != null )
			{
				XmlAttribute attr = _doc.CreateAttribute( "type" );
				attr.Value = _val.GetType().ToString();
				eItem.Attributes.Append( attr );
			}

			eItem.InnerText = (_val == null ? string.Empty : _val.ToString()) ;
			return eItem;
		}
		/// <summary>
		/// Creates XML serializable element of Name and SimpleVariable as element's content
		/// </summary>
		public static XmlElement SimpleVariableToXmlElement(XmlDocument _doc, string _name, object _val)
		{
			if( _doc == null || _name == null )
				return null;

			XmlElement eItem = _doc.CreateElement( _name );

			eItem.InnerText = (_val == null ? string.Empty : _val.ToString()) ;
			return eItem;
		}

		/// <summary>
		/// This function returns UInt when parsing input Unsigned INT number represented in hex, oct, binary or decimal format.
		/// String MUST be prefixed with corresponding format indicator: 
		/// 0x, 0X - for hex
		/// 0o, 0O - for oct
		/// 0b, 0B - for binary
		/// no prefix indicates decimal formatal input
		/// </summary>
		/// <param name="val">String value to be parsed.</param>
		/// <returns>Unsigned number converted from String</returns>
		public static uint SmartParseUInt( string val )
		{
			// Lower-casing makes the prefixes case-insensitive, so "0X1F" and "0x1f" both give 31,
			// "0b101" gives 5 and "0o17" gives 15. A null string throws here.
			string strParse = val.ToLower();

			if ( strParse.StartsWith( "0x" ) )
				return Convert.ToUInt32( strParse.Remove( 0, 2 ), 16 );

			if ( strParse.StartsWith( "0o" ) )
				return Convert.ToUInt32( strParse.Remove( 0, 2 ), 8 );

			if ( strParse.StartsWith( "0b" ) )
				return Convert.ToUInt32( strParse.Remove( 0, 2 ), 2 );

			// else 
			return Convert.ToUInt32( strParse, 10 );
		}

		/// <summary>
		/// This function returns INT when parsing input INT number represented in hex, oct, binary or decimal format.
		/// String MUST be prefixed with corresponding format indicator: 
		/// 0x, 0X - for hex
		/// 0o, 0O - for oct
		/// 0b, 0B - for binary
		/// no prefix indicates decimal formatal input
		/// </summary>
		/// <param name="val">String value to be parsed.</param>
		/// <returns>INT number converted from String</returns>
		public static int SmartParseInt( string val )
		{
			// Same prefixes as SmartParseUInt. A hex or binary value with the top bit set comes
			// back negative, for example "0xffffffff" gives -1.
			string strParse = val.ToLower();

			if ( strParse.StartsWith( "0x" ) )
				return Convert.ToInt32( strParse.Remove( 0, 2 ), 16 );

			if ( strParse.StartsWith( "0o" ) )
				return Convert.ToInt32( strParse.Remove( 0, 2 ), 8 );

			if ( strParse.StartsWith( "0b" ) )
				return Convert.ToInt32( strParse.Remove( 0, 2 ), 2 );

			// else 
			return Convert.ToInt32( strParse, 10 );
		}

		/// <summary>
		/// This function converts the given byte[] to a string. 
		/// The returned string will be the bytes writted in hex (downcase), 
		/// concatenated together without any padding characters.
		/// </summary>
		/// <param name="arr">Byte[] Array</param>
		/// <returns>String</returns>
		public static string BytesArrayToString( byte[] arr )
		{
			StringBuilder sb = new StringBuilder();

			// Two lowercase hex digits per byte with no separator, so {0x0A, 0xFF} gives "0aff".
			// An empty array gives an empty string.
			foreach ( byte b in arr )
			{
				sb.AppendFormat( "{0:x2}", b );
			}

			return sb.ToString();
		}


		/// <summary>
		/// This function copies all data from one stream to another. The 
		/// data will be copied from the stream pointer, and end with the 
		/// stream pointer at the end.
		/// </summary>
		/// <param name="source">Stream from, that data must be copied</param>
		/// <param name="destination">Stream to, which data must be copied.</param>
		public static void CopyFromStreamToStream( Stream source, Stream destination )
		{
			byte[] buffer = new byte[64 * 1024];

			int bytesRead;
			do
			{
				// The loop ends only when Read returns 0, so the last pass writes zero bytes.
				bytesRead = source.Read( buffer, 0, buffer.Length );
				destination.Write( buffer, 0, bytesRead );
			}
			while ( bytesRead > 0 );
		}

		/// <summary>
		/// This function appends characters of string to a stream as unsigned 
		/// unicode codes (2 bytes each char) LE coded followed by double empty 
		/// (2 * 0) to terminate string at current stream position.
		/// </summary>
		/// <param name="stream">Stream where to write string.</param>
		/// <param name="str">String to be written as Unicode.</param>
		public static void WriteStringToStream( Stream stream, string str )
		{
			// Two bytes per UTF-16 code unit plus a two-byte terminator, so "AB" becomes 41 00 42
			// 00 00 00. A string holding a NUL character is cut at that point when read back.
			byte[] temp = new byte[str.Length * 2 + 2];

			Encoding.Unicode.GetBytes( str, 0, str.Length, temp, 0 );
			temp[temp.Length - 2] = 0;
			temp[temp.Length - 1] = 0;

			stream.Write( temp, 0, temp.Length );
		}

		/// <summary>
		/// Writes big-endian coded 32 bit value at current position of provided stream
		/// </summary>
		public static void WriteUINTToStream( Stream stream, uint val )
		{
			byte[] temp = new byte[] {
				(byte)((val >> 24 ) & 0xFF),
				(byte)((val >> 16) & 0xFF),
				(byte)((val >> 8) & 0xFF),
				(byte)((val >> 0) & 0xFF)   };

			stream.Write( temp, 0, temp.Length );
		}

		/// <summary>
		/// Reads next big-endian 32bit value from provided stream
		/// </summary>
		public static uint RestoreUINTFromStream( Stream _Stream )
		{
			uint value = 0;
			for ( int i = 0; i < 4; i++ )
			{
				// Most significant byte first, the inverse of WriteUINTToStream, so bytes 00 00 01
				// 02 give 258.
				value <<= 8;
				value += (uint)_Stream.ReadByte();
			}

			return value;
		}

		/// <summary>
		/// Reads Unicode string from provided stream from current position, 
		/// until double-empty token is found.
		/// </summary>
		/// <param name="_Stream"> stream to read from </param>
		/// <returns>Restored String</returns>
		public static string RestoreStringFromStream( Stream _Stream )
		{
			StringBuilder sb = new StringBuilder();

			int b1, b2;
			char ch;
			do
			{
				b1 = _Stream.ReadByte();
				if ( -1 == b1 )
					break; // eof is reached.

				b2 = _Stream.ReadByte();
				// An odd trailing byte before end of stream is dropped.
				if ( -1 == b2 )
					break; // eof is reached.

				// Low byte first, matching the Encoding.Unicode layout written by
				// WriteStringToStream.
				ch = (char)( Convert.ToByte( b1 ) + ( Convert.ToByte( b2 ) << 8 ) );
				if ( ch == chDelimiter )
					break;

				sb.Append( ch );
			}
			while ( ch != chDelimiter );

			return sb.ToString();
		}
	}	// end class SafeUtils
}	// end namespace DALRARIO
