using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// An OLAP dimension of a pivot table: its name, unique name and caption, and whether it is
	/// the measures dimension.
	/// </summary>
	internal partial class Dimension :
		IOfficeXmlSerializable
	{
		public bool Measure { get; set; }

		public string Name { get; set; }

		public string UniqueName { get; set; }

		public string Caption { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("dimension"))
			{
				Measure = c.GetOptionalBoolean("measure", false);
				Name = c.GetString("name");
				UniqueName = c.GetString("uniqueName");
				Caption = c.GetOptionalString("caption");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("dimension"))
			{
				c.SetOptionalBoolean("measure", Measure, false);
				c.SetString("name", Name);
				c.SetString("uniqueName", UniqueName);
				c.SetOptionalString("caption", Caption);
			}
		}
	}
}
