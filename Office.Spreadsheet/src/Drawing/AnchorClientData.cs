using Office.Core.Serialization;

namespace Office.Spreadsheet.Drawing
{
	/// <summary>
	/// Whether an anchored object is locked and printed with its sheet; both by default.
	/// </summary>
	public class AnchorClientData : IOfficeXmlSerializable
	{
		public AnchorClientData()
		{
			LocksWithSheet = true;
			PrintsWithSheet = true;
		}

		public bool LocksWithSheet { get; set; }

		public bool PrintsWithSheet { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("clientData"))
			{
				LocksWithSheet = c.GetOptionalBoolean("fLocksWithSheet", true);
				PrintsWithSheet = c.GetOptionalBoolean("fPrintsWithSheet", true);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("clientData"))
			{
				c.SetOptionalBoolean("fLocksWithSheet", LocksWithSheet, true);
				c.SetOptionalBoolean("fPrintsWithSheet", PrintsWithSheet, true);
			}
		}
	}
}
