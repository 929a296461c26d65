using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Types that read themselves from the older XML spreadsheet format.
	/// </summary>
	internal interface IOffice2003XmlSerializable
	{
		void ReadXmlSpreadsheet(ReadContext context);
	}
}
