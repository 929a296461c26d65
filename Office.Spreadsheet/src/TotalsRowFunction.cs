using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Function of a table column total.
	/// </summary>
	public enum TotalsRowFunction
	{
		[XmlEnum("none")]
		None,
		[XmlEnum("sum")]
		Sum,
		[XmlEnum("min")]
		Min,
		[XmlEnum("max")]
		Max,
		[XmlEnum("average")]
		Average,
		[XmlEnum("count")]
		Count,
		[XmlEnum("countNums")]
		CountNums,
		[XmlEnum("stdDev")]
		StdDev,
		[XmlEnum("var")]
		Var,
		[XmlEnum("custom")]
		Custom
	}
}
