/*
 * A data connection with no content: initializing, reading properties, writing properties and
 * setting its type all do nothing.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.Data {
    class EmptyConnection : DataConnection {
        internal override void Initialize() { }
        internal override void ReadProperties(ReadContext context) { }
        internal override void WriteProperties(WriteContext context) { }
        internal override void SetTypeIfNecessary() { }
    }
}
