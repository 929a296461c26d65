/*
 * Maps each text-warp shape to the exact string used for it in XML, so XmlSerializer writes and
 * reads these names rather than the C# member names or numbers. Values run from 0 to 40 with no
 * gaps, in the same order as the XML names. The numbers matter only inside code, never in the
 * serialized output.
 */
namespace Office.Drawing
{
    using System.Xml.Serialization;

	public enum TextShapeType
	{
		/// <summary>
		/// Being 0, NoShape is the value of any field of this type that is never assigned.
		/// </summary>
		[XmlEnum("textNoShape")]
		NoShape = 0,
		[XmlEnum("textPlain")]
		Plain = 1,
		[XmlEnum("textStop")]
		Stop = 2,
		[XmlEnum("textTriangle")]
		Triangle = 3,
		[XmlEnum("textTriangleInverted")]
		TriangleInverted = 4,
		[XmlEnum("textChevron")]
		Chevron = 5,
		[XmlEnum("textChevronInverted")]
		ChevronInverted = 6,
		[XmlEnum("textRingInside")]
		RingInside = 7,
		[XmlEnum("textRingOutside")]
		RingOutside = 8,
		[XmlEnum("textArchUp")]
		ArchUp = 9,
		[XmlEnum("textArchDown")]
		ArchDown = 10,
		[XmlEnum("textCircle")]
		Circle = 11,
		[XmlEnum("textButton")]
		Button = 12,
		/// <summary>
		/// The Pour members repeat ArchUp through Button in the same order, with Pour added to each
		/// name.
		/// </summary>
		[XmlEnum("textArchUpPour")]
		ArchUpPour = 13,
		[XmlEnum("textArchDownPour")]
		ArchDownPour = 14,
		[XmlEnum("textCirclePour")]
		CirclePour = 15,
		[XmlEnum("textButtonPour")]
		ButtonPour = 16,
		[XmlEnum("textCurveUp")]
		CurveUp = 17,
		[XmlEnum("textCurveDown")]
		CurveDown = 18,
		[XmlEnum("textCanUp")]
		CanUp = 19,
		[XmlEnum("textCanDown")]
		CanDown = 20,
		[XmlEnum("textWave1")]
		Wave1 = 21,
		[XmlEnum("textWave2")]
		Wave2 = 22,
		[XmlEnum("textDoubleWave1")]
		DoubleWave1 = 23,
		[XmlEnum("textWave4")]
		Wave4 = 24,
		[XmlEnum("textInflate")]
		Inflate = 25,
		[XmlEnum("textDeflate")]
		Deflate = 26,
		[XmlEnum("textInflateBottom")]
		InflateBottom = 27,
		[XmlEnum("textDeflateBottom")]
		DeflateBottom = 28,
		[XmlEnum("textInflateTop")]
		InflateTop = 29,
		[XmlEnum("textDeflateTop")]
		DeflateTop = 30,
		[XmlEnum("textDeflateInflate")]
		DeflateInflate = 31,
		[XmlEnum("textDeflateInflateDeflate")]
		DeflateInflateDeflate = 32,
		[XmlEnum("textFadeRight")]
		FadeRight = 33,
		[XmlEnum("textFadeLeft")]
		FadeLeft = 34,
		[XmlEnum("textFadeUp")]
		FadeUp = 35,
		[XmlEnum("textFadeDown")]
		FadeDown = 36,
		[XmlEnum("textSlantUp")]
		SlantUp = 37,
		[XmlEnum("textSlantDown")]
		SlantDown = 38,
		[XmlEnum("textCascadeUp")]
		CascadeUp = 39,
		[XmlEnum("textCascadeDown")]
		CascadeDown = 40,
	}
}
