using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How error values are printed.
	/// </summary>
	public enum PrintError
	{
		[XmlEnum("displayed")]
		Displayed,
		[XmlEnum("blank")]
		Blank,
		[XmlEnum("dash")]
		Dash,
		[XmlEnum("NA")]
		NA
	}
}
