using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Source of a table.
	/// </summary>
	public enum TableType
	{
		[XmlEnum("worksheet")]
		Worksheet,
		[XmlEnum("xml")]
		Xml,
		[XmlEnum("queryTable")]
		QueryTable
	}
}
