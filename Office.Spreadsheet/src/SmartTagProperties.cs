using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Whether smart tags are saved with the workbook and how they show ("all", "none" or
	/// "noIndicator").
	/// </summary>
	public class SmartTagProperties : IOfficeXmlSerializable
	{
		public SmartTagProperties()
		{
			Show = "all";
		}

		public bool Embed { get; set; }

		public string Show { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("smartTagPr"))
			{
				Embed = c.GetOptionalBoolean("embed", false);
				Show = c.GetOptionalString("show", "all");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("smartTagPr"))
			{
				c.SetOptionalBoolean("embed", Embed, false);
				c.SetOptionalString("show", Show, "all");
			}
		}
	}
}
