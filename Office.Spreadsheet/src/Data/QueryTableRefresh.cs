/*
 * Holds the refresh settings of a query table and maps them to and from the queryTableRefresh XML
 * element through the IOfficeXmlSerializable pair. ReadXml fills every property from the element's
 * attributes and children, falling back to fixed defaults when an attribute is absent. WriteXml
 * emits the same attributes and children, in the same order and with the same defaults. Both field
 * lists are cleared and refilled on read, so one instance can be read more than once without
 * keeping stale entries.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet.Data {
	public class QueryTableRefresh : IOfficeXmlSerializable {
		ExtensionElement _extension;
		public ExtensionElement Extension { get { return _extension; } set { _extension = value; } }

		List<QueryTableField> _fields = new List<QueryTableField>();
		public List<QueryTableField> Fields { get { return _fields; } set { _fields = value; } }
		List<QueryTableDeletedField> _deletedFields = new List<QueryTableDeletedField>();
		public List<QueryTableDeletedField> DeletedFields { get { return _deletedFields; } set { _deletedFields = value; } }
		public SortState SortState { get { return _sortState; } set { _sortState = value; } }
		public bool PreserveSortFilterLayout {
			get { return _preserveSortFilterLayout; }
			set { _preserveSortFilterLayout = value; }
		}
		/// <summary>
		/// Starts true, matching the default ReadXml uses when preserveSortFilterLayout is absent.
		/// </summary>
		bool _preserveSortFilterLayout = true;
		public bool FieldIdWrapped {
			get { return _fieldIdWrapped; }
			set { _fieldIdWrapped = value; }
		}
		public bool HeadersInLastRefresh {
			get { return _headersInLastRefresh; }
			set { _headersInLastRefresh = value; }
		}
		public int MinimumVersion {
			get { return _minimumVersion; }
			set { _minimumVersion = value; }
		}
		public int NextId {
			get { return _nextId; }
			set { _nextId = value; }
		}
		public int UnboundColumnsLeft {
			get { return _unboundColumnsLeft; }
			set { _unboundColumnsLeft = value; }
		}
		public int UnboundColumnsRight {
			get { return _unboundColumnsRight; }
			set { _unboundColumnsRight = value; }
		}

		SortState _sortState;
		bool _fieldIdWrapped;
		bool _headersInLastRefresh;
		int _minimumVersion;
		/// <summary>
		/// Starts at 1, the same value ReadXml falls back to when nextId is missing.
		/// </summary>
		int _nextId = 1;
		int _unboundColumnsLeft;
		int _unboundColumnsRight;

		void IOfficeXmlSerializable.ReadXml(ReadContext context) { using(var c = context.Read("queryTableRefresh")) {
			PreserveSortFilterLayout = c.GetOptionalBoolean("preserveSortFilterLayout", true);
			FieldIdWrapped = c.GetOptionalBoolean("fieldIdWrapped", false);
			HeadersInLastRefresh = c.GetOptionalBoolean("headersInLastRefresh", true);
			NextId = c.GetOptionalInteger("nextId", 1);
			UnboundColumnsLeft = c.GetOptionalInteger("unboundColumnsLeft", 0);
			UnboundColumnsRight = c.GetOptionalInteger("unboundColumnsRight", 0);
			MinimumVersion = c.GetOptionalInteger("minimumVersion", 0);
			// Clearing first keeps earlier entries out when the same object is read again.
			Fields.Clear();
			foreach(var q in c.ReadOptionalListElement<QueryTableField>("queryTableFields", "queryTableField"))
				Fields.Add(q);
			DeletedFields.Clear();
			foreach(var q in c.ReadOptionalListElement<QueryTableDeletedField>("queryTableDeletedFields", "deletedField"))
				DeletedFields.Add(q);
			// Both properties are overwritten on every read, whether or not the child element is
			// present.
			SortState = c.ReadOptionalElement<SortState>("sortState");
			Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
		} }

		void IOfficeXmlSerializable.WriteXml(WriteContext context) { using(var c = context.Write("queryTableRefresh")) {
			c.SetOptionalBoolean("preserveSortFilterLayout", PreserveSortFilterLayout, true);
			c.SetOptionalBoolean("fieldIdWrapped", FieldIdWrapped, false);
			c.SetOptionalBoolean("headersInLastRefresh", HeadersInLastRefresh, true);
			c.SetOptionalInteger("nextId", NextId, 1);
			c.SetOptionalInteger("unboundColumnsLeft", UnboundColumnsLeft, 0);
			c.SetOptionalInteger("unboundColumnsRight", UnboundColumnsRight, 0);
			c.SetOptionalInteger("minimumVersion", MinimumVersion, 0);
			// The queryTableFields wrapper is written every time with a count attribute, even when
			// Fields is empty. The queryTableDeletedFields wrapper below is written only when
			// there is at least one deleted field.
			using(var f = c.Write("queryTableFields")) {
				f.SetInteger("count", Fields.Count);
				foreach(var field in Fields)
					f.WriteElement(field);
			}
			if(DeletedFields.Count > 0) using(var d = c.Write("queryTableDeletedFields")) {
				d.SetInteger("count", DeletedFields.Count);
				d.WriteElements(DeletedFields);
			}
			// SortState and Extension go last, in the order ReadXml reads them.
			c.WriteOptionalElement(SortState);
			c.WriteOptionalElement(Extension);
		} }
	}
}
