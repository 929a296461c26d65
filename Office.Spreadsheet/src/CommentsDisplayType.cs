using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How cell comments are shown.
	/// </summary>
	public enum CommentsDisplayType
	{
		[XmlEnum("commNone")]
		None,
		[XmlEnum("commIndicator")]
		Indicator,
		[XmlEnum("commIndAndComment")]
		IndicatorAndComment
	}
}
