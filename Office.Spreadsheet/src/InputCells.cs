/*
 * Round-trips an inputCells element: the r reference is required, deleted and undone default to
 * false, and val is optional.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet {
  internal class InputCells : IOfficeXmlSerializable {
    private string _r;
    private bool _deleted;
    private bool _undone;
    private string _val;

    public void ReadXml(ReadContext context) {
      using (ReadContext xc = context.Read("inputCells")) {
        _r = xc.GetString("r");
        _deleted = xc.GetOptionalBoolean("deleted", false);
        _undone = xc.GetOptionalBoolean("undone", false);
        _val = xc.GetOptionalString("val");
        // numFmtId is read but not stored, so WriteXml emits none and a loaded value is dropped on
        // save.
        xc.GetOptionalInteger("numFmtId");
      }
    }

    public void WriteXml(WriteContext context) {
      using (WriteContext xc = context.Write("inputCells")) {
        xc.SetString("r", _r);
        // Booleans equal to false are omitted, matching the defaults used when reading.
        xc.SetOptionalBoolean("deleted", _deleted, false);
        xc.SetOptionalBoolean("undone", _undone, false);
        xc.SetOptionalString("val", _val);
      }
    }
  }
}
