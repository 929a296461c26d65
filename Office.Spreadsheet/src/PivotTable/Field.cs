/*
 * Reads and writes one "field" element carrying an integer x, which is stored in _x; WriteXml
 * writes the last value read, or 0.
 */
using Office.Core.Serialization;



namespace Office.Spreadsheet.PivotTable {
	class Field : IOfficeXmlSerializable {
		public void ReadXml (ReadContext context) {
			using (var reader = context.Read ("field")) {
				_x = reader.GetInteger ("x");
			}
		}

		private int _x;
		public void WriteXml (WriteContext context) {
			using (var writer = context.Write ("field")) {
				writer.SetInteger ("x", _x);
			}
		}
	}
}
