using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How an OLE object is shown.
	/// </summary>
	public enum DvAspect
	{
		[XmlEnum("DVASPECT_CONTENT")]
		DVASPECT_CONTENT,
		[XmlEnum("DVASPECT_ICON")]
		DVASPECT_ICON
	}
}
