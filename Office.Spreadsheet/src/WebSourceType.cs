using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Kind of item published to the web.
	/// </summary>
	public enum WebSourceType
	{
		[XmlEnum("sheet")]
		Sheet,
		[XmlEnum("printArea")]
		PrintArea,
		[XmlEnum("autoFilter")]
		AutoFilter,
		[XmlEnum("range")]
		Range,
		[XmlEnum("chart")]
		Chart,
		[XmlEnum("pivotTable")]
		PivotTable,
		[XmlEnum("query")]
		Query,
		[XmlEnum("label")]
		Label
	}
}
