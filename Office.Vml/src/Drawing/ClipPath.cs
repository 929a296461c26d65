/*
 * Reads and writes the Word-namespace clippath element, keeping its v attribute as an unparsed
 * string that ReadXmlCore stores and WriteXmlCore emits unchanged.
 */
using System.Text;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    internal class ClipPath : ShapeElement
    {
        private string _v;

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext path = context.Read(VmlConstants.WordNamespace + "clippath"))
            {
                // Unlike the other elements here, v is read with GetString rather than an optional
                // getter.
                _v = path.GetString("v");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext path = context.Write(VmlConstants.WordNamespace + "clippath"))
            {
                path.SetString("v", _v);
            }
        }

    }
}
