using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Capitalization of text.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.10.64</para>
	public enum TextCapsType
	{
		[XmlEnum("none")]
		None,
		[XmlEnum("small")]
		Small,
		[XmlEnum("all")]
		All
	}
}
