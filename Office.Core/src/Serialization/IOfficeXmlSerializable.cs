/*
 * Objects that read themselves from and write themselves to XML through the read and write
 * contexts.
 */
namespace Office.Core.Serialization
{
    public interface IOfficeXmlSerializable
    {
        void ReadXml(ReadContext context);
        void WriteXml(WriteContext context);
    }
}
