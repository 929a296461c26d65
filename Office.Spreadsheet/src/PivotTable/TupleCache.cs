/*
 * Implements the XML serialization interface, but ReadXml and WriteXml each throw
 * NotSupportedException.
 */
using System;
using Office.Core.Serialization;



namespace Office.Spreadsheet.PivotTable {
	class TupleCache : IOfficeXmlSerializable {

		public void ReadXml (ReadContext context) {
			throw new NotSupportedException ();
		}

		public void WriteXml (WriteContext context) {
			throw new NotSupportedException ();
		}
	}
}
