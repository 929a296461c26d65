using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A kind of smart tag the workbook uses: its namespace, name and the address to get it from.
	/// </summary>
	public class SmartTagType : IOfficeXmlSerializable
	{
		public string NamespaceUri { get; set; }

		public string Name { get; set; }

		public string Url { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("smartTagType"))
			{
				NamespaceUri = c.GetOptionalString("namespaceUri");
				Name = c.GetOptionalString("name");
				Url = c.GetOptionalString("url");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("smartTagType"))
			{
				c.SetOptionalString("namespaceUri", NamespaceUri);
				c.SetOptionalString("name", Name);
				c.SetOptionalString("url", Url);
			}
		}
	}
}
