using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Kind of gradient fill.
	/// </summary>
	public enum GradientType
	{
		[XmlEnum("linear")]
		Linear,
		[XmlEnum("path")]
		Path
	}
}
