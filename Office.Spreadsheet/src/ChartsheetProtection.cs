using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Protection of a chartsheet: whether its content and objects are locked, and the hash of the
	/// password that unlocks them, kept as the file gives it.
	/// </summary>
	public class ChartsheetProtection : IOfficeXmlSerializable
	{
		public string Password { get; set; }

		public bool Content { get; set; }

		public bool Objects { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("sheetProtection"))
			{
				Password = c.GetOptionalString("password");
				Content = c.GetOptionalBoolean("content", false);
				Objects = c.GetOptionalBoolean("objects", false);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("sheetProtection"))
			{
				c.SetOptionalString("password", Password);
				c.SetOptionalBoolean("content", Content, false);
				c.SetOptionalBoolean("objects", Objects, false);
			}
		}
	}
}
