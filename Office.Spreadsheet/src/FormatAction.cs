using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// What a pivot table format applies.
	/// </summary>
	public enum FormatAction
	{
		[XmlEnum("blank")]
		Blank,
		[XmlEnum("formatting")]
		Formatting,
		[XmlEnum("drill")]
		Drill,
		[XmlEnum("formula")]
		Formula
	}
}
