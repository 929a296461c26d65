using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// The area of a pivot table a field's automatic sort looks at.
	/// </summary>
	internal class AutoSortScope : IOfficeXmlSerializable
	{
		public PivotArea PivotArea { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("autoSortScope"))
				PivotArea = c.ReadOptionalElement<PivotArea>("pivotArea");
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("autoSortScope"))
				c.WriteOptionalElement(PivotArea);
		}
	}
}
