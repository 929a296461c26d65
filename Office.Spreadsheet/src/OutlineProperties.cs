using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Where the summary rows and columns of outline groups sit, and whether outline symbols show.
	/// </summary>
	public class OutlineProperties : IOfficeXmlSerializable
	{
		public OutlineProperties()
		{
			SummaryBelow = true;
			SummaryRight = true;
			ShowOutlineSymbols = true;
		}

		public bool ApplyStyles { get; set; }

		public bool SummaryBelow { get; set; }

		public bool SummaryRight { get; set; }

		public bool ShowOutlineSymbols { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("outlinePr"))
			{
				ApplyStyles = c.GetOptionalBoolean("applyStyles", false);
				SummaryBelow = c.GetOptionalBoolean("summaryBelow", true);
				SummaryRight = c.GetOptionalBoolean("summaryRight", true);
				ShowOutlineSymbols = c.GetOptionalBoolean("showOutlineSymbols", true);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("outlinePr"))
			{
				c.SetOptionalBoolean("applyStyles", ApplyStyles, false);
				c.SetOptionalBoolean("summaryBelow", SummaryBelow, true);
				c.SetOptionalBoolean("summaryRight", SummaryRight, true);
				c.SetOptionalBoolean("showOutlineSymbols", ShowOutlineSymbols, true);
			}
		}
	}
}
