using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// The query table behind a table: which data connection fills it and how its refresh
	/// behaves.
	/// </summary>
	public class QueryTable : IOfficeXmlSerializable
	{
		public QueryTable()
		{
			Headers = true;
			BackgroundRefresh = true;
			AdjustColumnWidth = true;
			PreserveFormatting = true;
		}

		public string Name { get; set; }

		public int ConnectionId { get; set; }

		public bool Headers { get; set; }

		public bool RowNumbers { get; set; }

		public bool RefreshOnLoad { get; set; }

		public bool BackgroundRefresh { get; set; }

		public bool AdjustColumnWidth { get; set; }

		public bool PreserveFormatting { get; set; }

		public int? AutoFormatId { get; set; }

		public QueryTableRefresh Refresh { get; set; }

		public ExtensionElement Extension { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("queryTable"))
			{
				Name = c.GetString("name");
				Headers = c.GetOptionalBoolean("headers", true);
				RowNumbers = c.GetOptionalBoolean("rowNumbers", false);
				RefreshOnLoad = c.GetOptionalBoolean("refreshOnLoad", false);
				BackgroundRefresh = c.GetOptionalBoolean("backgroundRefresh", true);
				AdjustColumnWidth = c.GetOptionalBoolean("adjustColumnWidth", true);
				PreserveFormatting = c.GetOptionalBoolean("preserveFormatting", true);
				ConnectionId = c.GetUIntegerAsInteger("connectionId");
				AutoFormatId = c.GetOptionalUIntegerAsInteger("autoFormatId");
				Refresh = c.ReadOptionalElement<QueryTableRefresh>("queryTableRefresh");
				Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("queryTable"))
			{
				c.SetString("name", Name);
				c.SetOptionalBoolean("headers", Headers, true);
				c.SetOptionalBoolean("rowNumbers", RowNumbers, false);
				c.SetOptionalBoolean("refreshOnLoad", RefreshOnLoad, false);
				c.SetOptionalBoolean("backgroundRefresh", BackgroundRefresh, true);
				c.SetOptionalBoolean("adjustColumnWidth", AdjustColumnWidth, true);
				c.SetOptionalBoolean("preserveFormatting", PreserveFormatting, true);
				c.SetUIntegerAsInteger("connectionId", ConnectionId);
				c.SetOptionalUIntegerAsInteger("autoFormatId", AutoFormatId);
				c.WriteOptionalElement(Refresh);
				c.WriteOptionalElement(Extension);
			}
		}
	}
}
