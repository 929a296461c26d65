using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Source of a connection parameter value.
	/// </summary>
	public enum ParameterType
	{
		[XmlEnum("prompt")]
		Prompt,
		[XmlEnum("value")]
		Value,
		[XmlEnum("cell")]
		Cell
	}
}
