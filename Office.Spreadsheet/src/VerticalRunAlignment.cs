using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Vertical position of a text run.
	/// </summary>
	public enum VerticalRunAlignment
	{
		[XmlEnum("baseline")]
		Baseline,
		[XmlEnum("superscript")]
		Superscript,
		[XmlEnum("subscript")]
		Subscript
	}
}
