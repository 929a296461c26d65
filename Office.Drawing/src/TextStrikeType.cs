/*
 * Maps strike-through styles to short XML names, so SingleStrike is written as sngStrike.
 */
namespace Office.Drawing
{
    using System.Xml.Serialization;

	public enum TextStrikeType
	{
		[XmlEnum("noStrike")]
		NoStrike = 0,
		[XmlEnum("sngStrike")]
		SingleStrike = 1,
		[XmlEnum("dblStrike")]
		DoubleStrike = 2,
	}
}
