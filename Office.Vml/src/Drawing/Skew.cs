/*
 * Reads and writes a skew element in the Word VML namespace. The only values parsed are the ext
 * enum and the on flag. Offset, origin and matrix stay raw strings, so the text that was read is
 * written back unchanged, in the same attribute order.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    class Skew : ShapeElement
    {
        Ext? _ext;
        string _id;
        bool? _on;
        string _offset;
        string _origin;
        string _matrix;

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var rc = context.Read(VmlConstants.WordNamespace + "skew"))
            {
                _ext = rc.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _id = rc.GetOptionalString("id");
                // Kept nullable, so an absent on attribute can be told apart from an explicit
                // on="false".
                _on = rc.GetOptionalBoolean("on");
                _offset = rc.GetOptionalString("offset");
                _origin = rc.GetOptionalString("origin");
                _matrix = rc.GetOptionalString("matrix");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var wc = context.Write(VmlConstants.WordNamespace + "skew"))
            {
                wc.SetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext", _ext);
                wc.SetOptionalString("id", _id);
                wc.SetOptionalBoolean("on", _on);
                wc.SetOptionalString("offset", _offset);
                wc.SetOptionalString("origin", _origin);
                wc.SetOptionalString("matrix", _matrix);
            }
        }
    }
}
