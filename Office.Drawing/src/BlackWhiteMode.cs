using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// How an object is rendered in black and white mode.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.10.10</para>
	public enum BlackWhiteMode
	{
		[XmlEnum("clr")]
		Color,
		[XmlEnum("auto")]
		Auto,
		[XmlEnum("gray")]
		Gray,
		[XmlEnum("ltGray")]
		LightGray,
		[XmlEnum("invGray")]
		InverseGray,
		[XmlEnum("grayWhite")]
		GrayWhite,
		[XmlEnum("blackGray")]
		BlackGray,
		[XmlEnum("blackWhite")]
		BlackWhite,
		[XmlEnum("black")]
		Black,
		[XmlEnum("white")]
		White,
		[XmlEnum("hidden")]
		Hidden
	}
}
