/*
 * Describes the worksheet range a pivot cache draws from: a reference, a name, a sheet and an
 * optional relationship. On read, an external relationship keeps only its target URI, while an
 * internal one is followed to load the related records part. On write, the three attributes are
 * written, and a stored external URI gets a new relationship whose id is written back.
 */
using System;
using System.Xml.Serialization;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	class WorksheetSource : IOfficeXmlSerializable
	{
		string _ref;
		public string Ref
		{
			get { return _ref; }
			set { _ref = value; }
		}
		string _name;
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		string _sheet;
		public string Sheet
		{
			get { return _sheet; }
			set { _sheet = value; }
		}

		PivotCacheRecords _pivotCacheRecords;
		public PivotCacheRecords PivotCacheRecords
		{
			get { return _pivotCacheRecords; }
			set { _pivotCacheRecords = value; }
		}

		/// <summary>
		/// Set only when the relationship read in ReadXml is external, and WriteXml uses it to
		/// recreate that relationship.
		/// </summary>
		Uri _targetUri;
		public void ReadXml(ReadContext context)
		{
			using (ReadContext rc = context.Read("worksheetSource")) {
				Ref = rc.GetOptionalString("ref");
				Name = rc.GetOptionalString("name");
				Sheet = rc.GetOptionalString("sheet");
				// The id attribute is in the relationship namespace, and without it no related
				// part or link is touched.
				var id = rc.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
				if (id != null) {
					// The id is resolved against the part being read, so it must name a
					// relationship of that part.
					var r = rc.Part.GetRelationship(id);
					if (r.TargetMode == System.IO.Packaging.TargetMode.External) {
						_targetUri = r.TargetUri;
					} else {
						using (var rrc = rc.OpenRelatedContext(id, "http://schemas.openxmlformats.org/spreadsheetml/2006/main")) {
							PivotCacheRecords = rrc.ReadElement<PivotCacheRecords>();
						}
					}
				}
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext wc = context.Write("worksheetSource")) {
				wc.SetOptionalString("ref", Ref);
				wc.SetOptionalString("name", Name);
				wc.SetOptionalString("sheet", Sheet);
				if (_targetUri != null) {
					// A new relationship is created on each write, so the id written may differ
					// from the one read.
					var r = wc.Part.CreateRelationship(_targetUri, System.IO.Packaging.TargetMode.External, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink");
					wc.SetString(OfficeConstants.RelationshipNamespace + "id", r.Id);
				} else if (_pivotCacheRecords != null) {
					throw new NotImplementedException();
				}
			}
		}
	}
}
