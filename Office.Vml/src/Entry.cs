/*
 * Serializes an entry element with two optional integer attributes, new and old. They are kept as
 * nullable ints so that a missing attribute is distinct from zero, and both methods handle them in
 * the same order.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
    class Entry : IOfficeXmlSerializable
    {
        int? _new;
        int? _old;

        public void ReadXml(ReadContext context)
        {
            using (var rc = context.Read("entry"))
            {
                _new = rc.GetOptionalInteger("new");
                _old = rc.GetOptionalInteger("old");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (var wc = context.Write("entry"))
            {
                wc.SetOptionalInteger("new", _new);
                wc.SetOptionalInteger("old", _old);
            }
        }
    }
}
