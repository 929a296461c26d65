using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// One of the four panes of a split or frozen sheet view.
	/// </summary>
	public enum PaneType
	{
		[XmlEnum("bottomRight")]
		BottomRight,
		[XmlEnum("topRight")]
		TopRight,
		[XmlEnum("bottomLeft")]
		BottomLeft,
		[XmlEnum("topLeft")]
		TopLeft
	}
}
