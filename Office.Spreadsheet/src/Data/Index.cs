using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// An x element: an index into a list kept elsewhere, such as the shared items of a pivot
	/// cache field.
	/// </summary>
	public class Index : IOfficeXmlSerializable
	{
		public int Value { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("x"))
				Value = c.GetOptionalInteger("v", 0);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("x"))
				c.SetOptionalInteger("v", Value, 0);
		}
	}
}
