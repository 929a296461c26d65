using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The texts printed at the top and bottom of the pages: for odd pages, and, when asked for,
	/// separately for even pages and the first page.
	/// </summary>
	public class HeaderFooter : IOfficeXmlSerializable
	{
		public HeaderFooter()
		{
			ScaleWithDocument = true;
			AlignWithMargins = true;
		}

		public bool DifferentOddEven { get; set; }

		public bool DifferentFirst { get; set; }

		public bool ScaleWithDocument { get; set; }

		public bool AlignWithMargins { get; set; }

		public string OddHeader { get; set; }

		public string OddFooter { get; set; }

		public string EvenHeader { get; set; }

		public string EvenFooter { get; set; }

		public string FirstHeader { get; set; }

		public string FirstFooter { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("headerFooter"))
			{
				DifferentOddEven = c.GetOptionalBoolean("differentOddEven", false);
				DifferentFirst = c.GetOptionalBoolean("differentFirst", false);
				ScaleWithDocument = c.GetOptionalBoolean("scaleWithDoc", true);
				AlignWithMargins = c.GetOptionalBoolean("alignWithMargins", true);
				OddHeader = c.ReadOptionalElementString("oddHeader");
				OddFooter = c.ReadOptionalElementString("oddFooter");
				EvenHeader = c.ReadOptionalElementString("evenHeader");
				EvenFooter = c.ReadOptionalElementString("evenFooter");
				FirstHeader = c.ReadOptionalElementString("firstHeader");
				FirstFooter = c.ReadOptionalElementString("firstFooter");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("headerFooter"))
			{
				c.SetOptionalBoolean("differentOddEven", DifferentOddEven, false);
				c.SetOptionalBoolean("differentFirst", DifferentFirst, false);
				c.SetOptionalBoolean("scaleWithDoc", ScaleWithDocument, true);
				c.SetOptionalBoolean("alignWithMargins", AlignWithMargins, true);
				c.WriteOptionalString("oddHeader", OddHeader);
				c.WriteOptionalString("oddFooter", OddFooter);
				c.WriteOptionalString("evenHeader", EvenHeader);
				c.WriteOptionalString("evenFooter", EvenFooter);
				c.WriteOptionalString("firstHeader", FirstHeader);
				c.WriteOptionalString("firstFooter", FirstFooter);
			}
		}
	}
}
