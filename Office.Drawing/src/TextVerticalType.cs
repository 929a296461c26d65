/*
 * Maps text direction settings to XML names for XmlSerializer. Horizontal is 0, so an unassigned
 * value means horizontal text, and EastAsianVertical is written as eaVert.
 */
namespace Office.Drawing
{
    using System.Xml.Serialization;

	public enum TextVerticalType
	{
		[XmlEnum("horz")]
		Horizontal = 0,
		[XmlEnum("vert")]
		Vertical = 1,
		[XmlEnum("vert270")]
		Vertical270 = 2,
		[XmlEnum("wordArtVert")]
		WordArtVertical = 3,
		[XmlEnum("eaVert")]
		EastAsianVertical = 4,
		[XmlEnum("mongolianVert")]
		MongolianVertical = 5,
		[XmlEnum("wordArtVertRtl")]
		WordArtVerticalRtl = 6,
	}
}
