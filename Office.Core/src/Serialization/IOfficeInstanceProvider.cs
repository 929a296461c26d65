/*
 * Produces a serializable instance from the given read context.
 */
namespace Office.Core.Serialization
{
    public interface IOfficeInstanceProvider
    {
        IOfficeXmlSerializable ReadInstance(ReadContext context);
    }
}
