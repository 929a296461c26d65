using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How objects are shown in the workbook.
	/// </summary>
	public enum ObjectDisplayType
	{
		[XmlEnum("all")]
		All,
		[XmlEnum("placeholders")]
		Placeholders,
		[XmlEnum("none")]
		None
	}
}
