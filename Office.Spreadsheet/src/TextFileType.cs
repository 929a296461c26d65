using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The system a text import file was written on, which decides its line endings.
	/// </summary>
	public enum TextFileType
	{
		[XmlEnum("mac")]
		Mac,
		[XmlEnum("win")]
		Windows,
		[XmlEnum("dos")]
		Dos,
		[XmlEnum("lin")]
		Linux,
		[XmlEnum("other")]
		Other
	}
}
