using Office.Core.Serialization;

namespace Office.Vml.Presentation
{
    /// <summary>
    /// A presentation tag of a shape (tag in the PowerPoint VML namespace). It belongs to the
    /// presentation program, so it is kept as read, attributes and content, and written back
    /// unchanged.
    /// </summary>
    class PowerpointTag : ShapeElement
    {
        ExtensionElement _element;

        internal override void ReadXmlCore(ReadContext context)
        {
            _element = context.ReadElement<ExtensionElement>();
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            context.WriteElement(_element);
        }
    }
}
