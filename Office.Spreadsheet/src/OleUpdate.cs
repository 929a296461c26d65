using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// When a linked OLE object is updated.
	/// </summary>
	public enum OleUpdate
	{
		[XmlEnum("OLEUPDATE_ALWAYS")]
		OLEUPDATE_ALWAYS,
		[XmlEnum("OLEUPDATE_ONCALL")]
		OLEUPDATE_ONCALL
	}
}
