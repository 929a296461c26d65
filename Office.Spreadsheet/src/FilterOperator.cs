using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How a custom filter compares a cell with its value.
	/// </summary>
	public enum FilterOperator
	{
		[XmlEnum("equal")]
		Equal,
		[XmlEnum("lessThan")]
		LessThan,
		[XmlEnum("lessThanOrEqual")]
		LessThanOrEqual,
		[XmlEnum("notEqual")]
		NotEqual,
		[XmlEnum("greaterThanOrEqual")]
		GreaterThanOrEqual,
		[XmlEnum("greaterThan")]
		GreaterThan
	}
}
