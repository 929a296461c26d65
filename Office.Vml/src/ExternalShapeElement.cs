/*
 * Lets any IOfficeXmlSerializable act as a ShapeElement by handing both reading and writing
 * straight to the wrapped item. The item therefore chooses its own element name, and it must not
 * be null, since both overrides call through it.
 */
using Office.Core.Serialization;
namespace Office.Vml
{
    public class ExternalShapeElement : ShapeElement
    {
        private readonly IOfficeXmlSerializable _item;

        public ExternalShapeElement(IOfficeXmlSerializable item)
        {
            _item = item;
        }

        public IOfficeXmlSerializable Item
        {
            get { return _item; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            Item.ReadXml(context);
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            Item.WriteXml(context);
        }
    }
}
