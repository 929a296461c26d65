using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Horizontal alignment of the text of a paragraph.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.10.59</para>
	public enum TextAlignType
	{
		[XmlEnum("l")]
		Left,
		[XmlEnum("ctr")]
		Center,
		[XmlEnum("r")]
		Right,
		[XmlEnum("just")]
		Justified,
		[XmlEnum("justLow")]
		JustifiedLow,
		[XmlEnum("dist")]
		Distributed,
		[XmlEnum("thaiDist")]
		ThaiDistributed
	}
}
