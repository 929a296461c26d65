/*
 * Maps tile flip modes to lowercase XML axis names, so XY is written as xy.
 */
namespace Office.Drawing
{
    using System.Xml.Serialization;

	public enum TileFlipMode
	{
		[XmlEnum("none")]
		None = 0,
		[XmlEnum("x")]
		X = 1,
		[XmlEnum("y")]
		Y = 2,
		[XmlEnum("xy")]
		XY = 3,
	}
}
