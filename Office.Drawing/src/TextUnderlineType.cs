/*
 * Maps underline styles to XML names for XmlSerializer, which reads and writes the XmlEnum string,
 * such as dbl for Double, rather than the number.
 */
namespace Office.Drawing
{
    using System;
    using System.Xml.Serialization;

	public enum TextUnderlineType
	{
		[XmlEnum("none")]
		None = 0,
		[XmlEnum("words")]
		Words = 1,
		/// <summary>
		/// None, not Single, is 0, so an unassigned value means no underline.
		/// </summary>
		[XmlEnum("sng")]
		Single = 2,
		[XmlEnum("dbl")]
		Double = 3,
		[XmlEnum("heavy")]
		Heavy = 4,
		[XmlEnum("dotted")]
		Dotted = 5,
		[XmlEnum("dottedHeavy")]
		DottedHeavy = 6,
		[XmlEnum("dash")]
		Dash = 7,
		[XmlEnum("dashHeavy")]
		DashHeavy = 8,
		[XmlEnum("dashLong")]
		DashLong = 9,
		[XmlEnum("dashLongHeavy")]
		DashLongHeavy = 10,
		[XmlEnum("dotDash")]
		DotDash = 11,
		[XmlEnum("dotDashHeavy")]
		DotDashHeavy = 12,
		[XmlEnum("dotDotDash")]
		DotDotDash = 13,
		[XmlEnum("dotDotDashHeavy")]
		DotDotDashHeavy = 14,
		[XmlEnum("wavy")]
		Wavy = 15,
		[XmlEnum("wavyHeavy")]
		WavyHeavy = 16,
		/// <summary>
		/// WavyDouble is written as wavyDbl, using the same short form as dbl, while the heavy
		/// members keep the full word.
		/// </summary>
		[XmlEnum("wavyDbl")]
		WavyDouble = 17,
	}
}
