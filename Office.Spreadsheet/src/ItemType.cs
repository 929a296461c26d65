using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Type of a pivot table item.
	/// </summary>
	public enum ItemType
	{
		[XmlEnum("data")]
		Data,
		[XmlEnum("default")]
		Default,
		[XmlEnum("sum")]
		Sum,
		[XmlEnum("countA")]
		CountA,
		[XmlEnum("avg")]
		Avg,
		[XmlEnum("max")]
		Max,
		[XmlEnum("min")]
		Min,
		[XmlEnum("product")]
		Product,
		[XmlEnum("count")]
		Count,
		[XmlEnum("stdDev")]
		StdDev,
		[XmlEnum("stdDevP")]
		StdDevP,
		[XmlEnum("var")]
		Var,
		[XmlEnum("varP")]
		VarP,
		[XmlEnum("grand")]
		Grand,
		[XmlEnum("blank")]
		Blank
	}
}
