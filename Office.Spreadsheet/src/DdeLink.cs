/*
 * Implements XML serialization for DdeLink, but both ReadXml and WriteXml throw
 * NotSupportedException on every call.
 */
using System;
using Office.Core.Serialization;



namespace Office.Spreadsheet {
	class DdeLink : IOfficeXmlSerializable {
		
		#region Implementation of IOfficeXmlSerializable

		public void ReadXml (ReadContext context) {
			throw new NotSupportedException ();
		}

		public void WriteXml (WriteContext context) {
			throw new NotSupportedException ();
		}

		#endregion
	}
}
