/*
 * Maps the two text wrapping modes to XML names, and None is the zero default.
 */
namespace Office.Drawing
{
    using System.Xml.Serialization;

	public enum TextWrappingType
	{
		[XmlEnum("none")]
		None = 0,
		[XmlEnum("square")]
		Square = 1,
	}
}
