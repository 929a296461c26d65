using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Comparison of a data validation or cell rule.
	/// </summary>
	public enum DataValidationOperator
	{
		[XmlEnum("between")]
		Between,
		[XmlEnum("notBetween")]
		NotBetween,
		[XmlEnum("equal")]
		Equal,
		[XmlEnum("notEqual")]
		NotEqual,
		[XmlEnum("lessThan")]
		LessThan,
		[XmlEnum("lessThanOrEqual")]
		LessThanOrEqual,
		[XmlEnum("greaterThan")]
		GreaterThan,
		[XmlEnum("greaterThanOrEqual")]
		GreaterThanOrEqual
	}
}
