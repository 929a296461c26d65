using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	internal partial class Dimension :
		IOfficeXmlSerializable
	{
	}
}
