using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How much HTML formatting a web query keeps.
	/// </summary>
	public enum HtmlFormat
	{
		[XmlEnum("none")]
		None,
		[XmlEnum("rtf")]
		Rtf,
		[XmlEnum("all")]
		All
	}
}
