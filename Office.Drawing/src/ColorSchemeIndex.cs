using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The twelve colour slots of a colour scheme, in the order the scheme lists them.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.10.14</para>
	public enum ColorSchemeIndex
	{
		[XmlEnum("dk1")]
		Dark1,
		[XmlEnum("lt1")]
		Light1,
		[XmlEnum("dk2")]
		Dark2,
		[XmlEnum("lt2")]
		Light2,
		[XmlEnum("accent1")]
		Accent1,
		[XmlEnum("accent2")]
		Accent2,
		[XmlEnum("accent3")]
		Accent3,
		[XmlEnum("accent4")]
		Accent4,
		[XmlEnum("accent5")]
		Accent5,
		[XmlEnum("accent6")]
		Accent6,
		[XmlEnum("hlink")]
		Hyperlink,
		[XmlEnum("folHlink")]
		FollowedHyperlink
	}
}
