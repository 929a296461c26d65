using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Kind of pivot table area.
	/// </summary>
	public enum PivotAreaType
	{
		[XmlEnum("none")]
		None,
		[XmlEnum("normal")]
		Normal,
		[XmlEnum("data")]
		Data,
		[XmlEnum("all")]
		All,
		[XmlEnum("origin")]
		Origin,
		[XmlEnum("button")]
		Button,
		[XmlEnum("topRight")]
		TopRight
	}
}
