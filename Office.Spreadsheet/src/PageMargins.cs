using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The page margins of a printed sheet, in inches.
	/// </summary>
	public class PageMargins : IOfficeXmlSerializable
	{
		public double Left { get; set; }

		public double Right { get; set; }

		public double Top { get; set; }

		public double Bottom { get; set; }

		public double Header { get; set; }

		public double Footer { get; set; }

		/// <summary>
		/// All six margins are required by the schema.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("pageMargins"))
			{
				Left = c.GetDouble("left");
				Right = c.GetDouble("right");
				Top = c.GetDouble("top");
				Bottom = c.GetDouble("bottom");
				Header = c.GetDouble("header");
				Footer = c.GetDouble("footer");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("pageMargins"))
			{
				c.SetDouble("left", Left);
				c.SetDouble("right", Right);
				c.SetDouble("top", Top);
				c.SetDouble("bottom", Bottom);
				c.SetDouble("header", Header);
				c.SetDouble("footer", Footer);
			}
		}
	}
}
