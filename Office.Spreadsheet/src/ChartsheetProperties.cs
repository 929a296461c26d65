using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The properties of a chartsheet: its code name, whether it is published and its tab
	/// colour.
	/// </summary>
	public class ChartsheetProperties : IOfficeXmlSerializable
	{
		public ChartsheetProperties()
		{
			Published = true;
		}

		public bool Published { get; set; }

		public string CodeName { get; set; }

		public SpreadsheetColor TabColor { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("sheetPr"))
			{
				Published = c.GetOptionalBoolean("published", true);
				CodeName = c.GetOptionalString("codeName");
				if (c.ReaderLocalName == "tabColor")
					TabColor = SpreadsheetColor.ReadColor("tabColor", c);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("sheetPr"))
			{
				c.SetOptionalBoolean("published", Published, true);
				c.SetOptionalString("codeName", CodeName);
				if (TabColor != null)
					TabColor.WriteXmlAs("tabColor", c);
			}
		}
	}
}
