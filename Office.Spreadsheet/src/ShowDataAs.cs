using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How a pivot data field shows its values.
	/// </summary>
	public enum ShowDataAs
	{
		[XmlEnum("normal")]
		Normal,
		[XmlEnum("difference")]
		Difference,
		[XmlEnum("percent")]
		Percent,
		[XmlEnum("percentDiff")]
		PercentDiff,
		[XmlEnum("runTotal")]
		RunTotal,
		[XmlEnum("percentOfRow")]
		PercentOfRow,
		[XmlEnum("percentOfCol")]
		PercentOfColumn,
		[XmlEnum("percentOfTotal")]
		PercentOfTotal,
		[XmlEnum("index")]
		Index
	}
}
