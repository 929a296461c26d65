/*
 * Routes explicit IOfficeXmlSerializable reads and writes to the internal abstract ReadXmlCore and
 * WriteXmlCore, so callers reach them only through the interface.
 */
using System.Xml.Serialization;

namespace Office.Core.Serialization
{
    public abstract class ExtensionNode : IOfficeXmlSerializable
    {
        internal abstract void ReadXmlCore(ReadContext context);
        internal abstract void WriteXmlCore(WriteContext context);

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            ReadXmlCore(context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            WriteXmlCore(context);
        }
    }
}
