/*
 * Maps tab-stop alignments to one- to three-letter XML codes, so Center is written as ctr.
 */
namespace Office.Drawing
{
    using System;
    using System.Xml.Serialization;

	public enum TextTabAlignmentType
	{
		[XmlEnum("l")]
		Left = 0,
		[XmlEnum("ctr")]
		Center = 1,
		[XmlEnum("r")]
		Right = 2,
		[XmlEnum("dec")]
		Decimal = 3,
	}
}
