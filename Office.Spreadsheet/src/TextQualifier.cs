using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The character that encloses a text value in a delimited text import.
	/// </summary>
	public enum TextQualifier
	{
		[XmlEnum("doubleQuote")]
		DoubleQuote,
		[XmlEnum("singleQuote")]
		SingleQuote,
		[XmlEnum("none")]
		None
	}
}
