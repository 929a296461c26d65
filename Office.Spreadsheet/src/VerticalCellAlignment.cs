using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Vertical alignment of cell content. The values line up with VerticalCellAlignment2003.
	/// </summary>
	public enum VerticalCellAlignment
	{
		[XmlEnum("top")]
		Top = 0,
		[XmlEnum("center")]
		Center = 1,
		[XmlEnum("bottom")]
		Bottom = 2,
		[XmlEnum("justify")]
		Justify = 3,
		[XmlEnum("distributed")]
		Distributed = 4
	}
}
