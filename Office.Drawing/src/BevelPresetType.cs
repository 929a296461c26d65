using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The preset shapes of a bevel.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.10.9</para>
	public enum BevelPresetType
	{
		[XmlEnum("relaxedInset")]
		RelaxedInset,
		[XmlEnum("circle")]
		Circle,
		[XmlEnum("slope")]
		Slope,
		[XmlEnum("cross")]
		Cross,
		[XmlEnum("angle")]
		Angle,
		[XmlEnum("softRound")]
		SoftRound,
		[XmlEnum("convex")]
		Convex,
		[XmlEnum("coolSlant")]
		CoolSlant,
		[XmlEnum("divot")]
		Divot,
		[XmlEnum("riblet")]
		Riblet,
		[XmlEnum("hardEdge")]
		HardEdge,
		[XmlEnum("artDeco")]
		ArtDeco
	}
}
