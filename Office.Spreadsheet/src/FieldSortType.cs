using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Sort order of a pivot field.
	/// </summary>
	public enum FieldSortType
	{
		[XmlEnum("manual")]
		Manual,
		[XmlEnum("ascending")]
		Ascending,
		[XmlEnum("descending")]
		Descending
	}
}
