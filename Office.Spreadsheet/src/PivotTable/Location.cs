using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// Where a pivot table sits on its sheet: its range and where its header and data start in
	/// it.
	/// </summary>
	internal class Location : IOfficeXmlSerializable
	{
		public string Reference { get; set; }

		public int FirstHeaderRow { get; set; }

		public int FirstDataRow { get; set; }

		public int FirstDataColumn { get; set; }

		public int RowPageCount { get; set; }

		public int ColumnPageCount { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("location"))
			{
				Reference = c.GetString("ref");
				FirstHeaderRow = c.GetUIntegerAsInteger("firstHeaderRow");
				FirstDataRow = c.GetUIntegerAsInteger("firstDataRow");
				FirstDataColumn = c.GetUIntegerAsInteger("firstDataCol");
				RowPageCount = c.GetOptionalUIntegerAsInteger("rowPageCount", 0);
				ColumnPageCount = c.GetOptionalUIntegerAsInteger("colPageCount", 0);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("location"))
			{
				c.SetString("ref", Reference);
				c.SetUIntegerAsInteger("firstHeaderRow", FirstHeaderRow);
				c.SetUIntegerAsInteger("firstDataRow", FirstDataRow);
				c.SetUIntegerAsInteger("firstDataCol", FirstDataColumn);
				c.SetOptionalUIntegerAsInteger("rowPageCount", RowPageCount, 0);
				c.SetOptionalUIntegerAsInteger("colPageCount", ColumnPageCount, 0);
			}
		}
	}
}
