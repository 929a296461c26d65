/*
 * Maps vertical text overflow handling to XML names, and Overflow is 0, so it is the default.
 */
namespace Office.Drawing
{
    using System.Xml.Serialization;

	public enum TextVertOverflowType
	{
		[XmlEnum("overflow")]
		Overflow = 0,
		[XmlEnum("ellipsis")]
		Ellipsis = 1,
		[XmlEnum("clip")]
		Clip = 2,
	}
}
