using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// An m element of a cached data table: an item with no value.
	/// </summary>
	public class TableMissing : IOfficeXmlSerializable
	{
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (context.Read("m"))
			{
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (context.Write("m"))
			{
			}
		}
	}
}
