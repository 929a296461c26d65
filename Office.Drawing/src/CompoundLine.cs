using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The compound line types: single, double, thick and thin, and triple lines.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.10.15</para>
	public enum CompoundLine
	{
		[XmlEnum("sng")]
		Single,
		[XmlEnum("dbl")]
		Double,
		[XmlEnum("thickThin")]
		ThickThin,
		[XmlEnum("thinThick")]
		ThinThick,
		[XmlEnum("tri")]
		Triple
	}
}
