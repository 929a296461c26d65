using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Vertical anchoring of the text of a shape.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.10.60</para>
	public enum TextAnchoringType
	{
		[XmlEnum("t")]
		Top,
		[XmlEnum("ctr")]
		Center,
		[XmlEnum("b")]
		Bottom,
		[XmlEnum("just")]
		Justified,
		[XmlEnum("dist")]
		Distributed
	}
}
