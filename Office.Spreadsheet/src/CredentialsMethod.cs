using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How a data connection authenticates.
	/// </summary>
	public enum CredentialsMethod
	{
		[XmlEnum("integrated")]
		Integrated,
		[XmlEnum("none")]
		None,
		[XmlEnum("stored")]
		Stored,
		[XmlEnum("prompt")]
		Prompt
	}
}
