/*
 * Like IOfficeXmlSerializable, except that each read or write call also takes a name.
 */
namespace Office.Core.Serialization
{
    public interface IOfficeXmlSerializableAs
    {
        void ReadXmlAs(string name, ReadContext context);
        void WriteXmlAs(string name, WriteContext context);
    }
}
