using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A page break before the row or column with the given index, spanning the columns or rows
	/// from Minimum to Maximum.
	/// </summary>
	public class Break : IOfficeXmlSerializable
	{
		public int Id { get; set; }

		public int Minimum { get; set; }

		public int Maximum { get; set; }

		/// <summary>
		/// Set by the user rather than by pagination.
		/// </summary>
		public bool Manual { get; set; }

		public bool PivotTable { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("brk"))
			{
				Id = c.GetOptionalUIntegerAsInteger("id", 0);
				Minimum = c.GetOptionalUIntegerAsInteger("min", 0);
				Maximum = c.GetOptionalUIntegerAsInteger("max", 0);
				Manual = c.GetOptionalBoolean("man", false);
				PivotTable = c.GetOptionalBoolean("pt", false);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("brk"))
			{
				c.SetOptionalUIntegerAsInteger("id", Id, 0);
				c.SetOptionalUIntegerAsInteger("min", Minimum, 0);
				c.SetOptionalUIntegerAsInteger("max", Maximum, 0);
				c.SetOptionalBoolean("man", Manual, false);
				c.SetOptionalBoolean("pt", PivotTable, false);
			}
		}
	}
}
