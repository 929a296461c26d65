using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// A field removed from a query table's result, kept by name.
	/// </summary>
	public class QueryTableDeletedField : IOfficeXmlSerializable
	{
		public string Name { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("deletedField"))
				Name = c.GetString("name");
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("deletedField"))
				c.SetString("name", Name);
		}
	}
}
