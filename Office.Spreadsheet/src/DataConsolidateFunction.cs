using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Function that summarises a pivot data field.
	/// </summary>
	public enum DataConsolidateFunction
	{
		[XmlEnum("average")]
		Average,
		[XmlEnum("count")]
		Count,
		[XmlEnum("countNums")]
		CountNums,
		[XmlEnum("max")]
		Max,
		[XmlEnum("min")]
		Min,
		[XmlEnum("product")]
		Product,
		[XmlEnum("stdDev")]
		StdDev,
		[XmlEnum("stdDevp")]
		StdDevP,
		[XmlEnum("sum")]
		Sum,
		[XmlEnum("var")]
		Var,
		[XmlEnum("varp")]
		VarP
	}
}
