using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// How an overlay is blended with what lies under it.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.10.11</para>
	public enum BlendMode
	{
		[XmlEnum("over")]
		Overlay,
		[XmlEnum("mult")]
		Multiply,
		[XmlEnum("screen")]
		Screen,
		[XmlEnum("darken")]
		Darken,
		[XmlEnum("lighten")]
		Lighten
	}
}
