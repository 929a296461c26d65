using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Unit by which a date group item matches.
	/// </summary>
	public enum DateTimeGrouping
	{
		[XmlEnum("year")]
		Year,
		[XmlEnum("month")]
		Month,
		[XmlEnum("day")]
		Day,
		[XmlEnum("hour")]
		Hour,
		[XmlEnum("minute")]
		Minute,
		[XmlEnum("second")]
		Second
	}
}
