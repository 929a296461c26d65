/*
 * Reads and writes one table style element. The element carries a type, a size that defaults to 1,
 * and an optional link to a differential style record, stored as an index into a shared table held
 * in the read or write context.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet {

	public class TableStyleElement : IOfficeXmlSerializable {
		private TableStyleElementType tableStyleType;
		private int size = 1;
		private DifferentialStyleRecord dfx;

		void IOfficeXmlSerializable.ReadXml( ReadContext context ) {
			using( ReadContext r = context.Read( "tableStyleElement" ) ) {
				Type = r.GetEnum<TableStyleElementType>("type");
				Size = r.GetOptionalInteger("size", 1);
				// Without dxfId, StyleRecord keeps its current value; with it, the index selects
				// the matching entry of the resolver.
				int? i = r.GetOptionalInteger("dxfId");
				if(i != null) {
					StyleRecord = r.GetData<DifferentialStyleRecordResolver>()[i.Value];
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context ) {
			using( WriteContext w = context.Write( "tableStyleElement" ) ) {
				w.SetEnum<TableStyleElementType>("type", Type);
				w.SetOptionalInteger("size", Size, 1);
				if(StyleRecord != null) {
					// The record is turned back into its index through the write table, and dxfId
					// is written only when a record is set.
					int index = context.GetData<WriteObjectTable<DifferentialStyleRecord>>()[StyleRecord];
					w.SetInteger("dxfId", index);
				}
			}
		}

		public TableStyleElementType Type {
			get { return tableStyleType; }
			private set { tableStyleType = value; }
		}

		public int Size {
			get { return size; }
			set {
				// Zero is accepted and only negative values throw; a size read from the file also
				// passes through this check.
				if(value < 0) throw new ArgumentException("value");
				size = value;
			}
		}

		internal DifferentialStyleRecord StyleRecord {
			get { return dfx; }
			set { dfx = value; }
		}
	}
}
