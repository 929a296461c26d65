using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Horizontal alignment of cell content. The values line up with HorizontalAlignment2003.
	/// </summary>
	public enum HorizontalCellAlignment
	{
		[XmlEnum("general")]
		General = 0,
		[XmlEnum("left")]
		Left = 1,
		[XmlEnum("center")]
		Center = 2,
		[XmlEnum("right")]
		Right = 3,
		[XmlEnum("fill")]
		Fill = 4,
		[XmlEnum("justify")]
		Justify = 5,
		[XmlEnum("centerContinuous")]
		CenterContinuous = 6,
		[XmlEnum("distributed")]
		Distributed = 7
	}
}
