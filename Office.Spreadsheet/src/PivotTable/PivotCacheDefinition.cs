using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// The cache a pivot table is built from: where its data comes from (a worksheet range) and
	/// the fields with their shared items.
	/// </summary>
	internal class PivotCacheDefinition : IOfficeXmlSerializable
	{
		/// <summary>
		/// A field of the cache: its name and the items its values are drawn from.
		/// </summary>
		internal class CacheField : IOfficeXmlSerializable
		{
			public string Name { get; set; }

			public int NumberFormatId { get; set; }

			public SharedItems SharedItems { get; set; }

			void IOfficeXmlSerializable.ReadXml(ReadContext context)
			{
				using (ReadContext c = context.Read("cacheField"))
				{
					Name = c.GetString("name");
					NumberFormatId = c.GetOptionalUIntegerAsInteger("numFmtId", 0);
					SharedItems = c.ReadOptionalElement<SharedItems>("sharedItems");
					c.WarnIf("fieldGroup", "mpMap", "extLst");
				}
			}

			void IOfficeXmlSerializable.WriteXml(WriteContext context)
			{
				using (WriteContext c = context.Write("cacheField"))
				{
					c.SetString("name", Name);
					c.SetOptionalUIntegerAsInteger("numFmtId", NumberFormatId, 0);
					c.WriteOptionalElement(SharedItems);
				}
			}
		}

		private readonly List<CacheField> _fields = new List<CacheField>();

		public bool RefreshOnLoad { get; set; }

		public int? RecordCount { get; set; }

		/// <summary>
		/// The kind of source: "worksheet", "external", "consolidation" or "scenario".
		/// </summary>
		public string SourceType { get; set; }

		public WorksheetSource WorksheetSource { get; set; }

		public List<CacheField> Fields
		{
			get { return _fields; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("pivotCacheDefinition"))
			{
				RefreshOnLoad = c.GetOptionalBoolean("refreshOnLoad", false);
				RecordCount = c.GetOptionalUIntegerAsInteger("recordCount");
				using (ReadContext source = c.Read("cacheSource"))
				{
					SourceType = source.GetString("type");
					WorksheetSource = source.ReadOptionalElement<WorksheetSource>("worksheetSource");
					source.WarnIf("consolidation", "extLst");
				}
				_fields.Clear();
				_fields.AddRange(c.ReadElements<CacheField>("cacheFields", "cacheField"));
				c.WarnIf("cacheHierarchies", "kpis", "tupleCache", "calculatedItems", "calculatedMembers", "dimensions", "measureGroups", "maps", "extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("pivotCacheDefinition"))
			{
				c.DeclareNamespace("r", OfficeConstants.RelationshipNamespace.NamespaceUri);
				c.SetOptionalBoolean("refreshOnLoad", RefreshOnLoad, false);
				c.SetOptionalUIntegerAsInteger("recordCount", RecordCount);
				using (WriteContext source = c.Write("cacheSource"))
				{
					source.SetString("type", SourceType ?? "worksheet");
					source.WriteOptionalElement(WorksheetSource);
				}
				using (WriteContext fields = c.Write("cacheFields"))
				{
					fields.SetInteger("count", _fields.Count);
					foreach (CacheField field in _fields)
						fields.WriteElement(field);
				}
			}
		}
	}
}
