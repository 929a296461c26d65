using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// The selection of a sheet view inside a pivot table. It points, through a relationship, at
	/// the pivot table's definition part, which is read and written with it.
	/// </summary>
	internal class PivotSelection : IOfficeXmlSerializable
	{
		private const string pivotTableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable";

		public PivotSelection()
		{
			Pane = PaneType.TopLeft;
		}

		public PaneType Pane { get; set; }

		public int ActiveRow { get; set; }

		public int ActiveColumn { get; set; }

		public PivotArea PivotArea { get; set; }

		public PivotTableDefinition Definition { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("pivotSelection"))
			{
				Pane = c.GetOptionalEnum("pane", PaneType.TopLeft);
				ActiveRow = c.GetOptionalUIntegerAsInteger("activeRow", 0);
				ActiveColumn = c.GetOptionalUIntegerAsInteger("activeCol", 0);
				string id = c.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
				PivotArea = c.ReadOptionalElement<PivotArea>("pivotArea");
				if (id != null)
				{
					using (ReadContext part = c.OpenRelatedContext(id, SpreadsheetConstants.SpreadsheetNamespaceUri))
					{
						Definition = new PivotTableDefinition();
						Definition.ReadXml(part);
					}
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("pivotSelection"))
			{
				c.SetOptionalEnum("pane", Pane, PaneType.TopLeft);
				c.SetOptionalUIntegerAsInteger("activeRow", ActiveRow, 0);
				c.SetOptionalUIntegerAsInteger("activeCol", ActiveColumn, 0);
				if (Definition != null)
				{
					using (RelatedWriteContext part = c.CreateRelatedContext(null, SpreadsheetConstants.SpreadsheetNamespaceUri, c.GetAvailableUri("/xl/pivotTables/pivotTable{0}.xml"), pivotTableRelationship, "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml"))
					{
						Definition.WriteXml(part);
						c.SetString(OfficeConstants.RelationshipNamespace + "id", part.Relationship.Id);
					}
				}
				c.WriteOptionalElement(PivotArea);
			}
		}
	}
}
