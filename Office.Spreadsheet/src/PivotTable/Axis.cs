using System.Xml.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// The area of a pivot table a field or area sits on.
	/// </summary>
	public enum Axis
	{
		[XmlEnum("axisRow")]
		Row,
		[XmlEnum("axisCol")]
		Column,
		[XmlEnum("axisPage")]
		Page,
		[XmlEnum("axisValues")]
		Values
	}
}
