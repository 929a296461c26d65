using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// An s element of a cached data table: a text item.
	/// </summary>
	public class StringValue : IOfficeXmlSerializable
	{
		public string Value { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("s"))
				Value = c.GetString("v");
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("s"))
				c.SetString("v", Value);
		}
	}
}
