using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The oval element: an ellipse filling the shape's box, with only the shared attributes and
    /// children.
    /// </summary>
    class Oval : ShapeBase
    {
        internal const string xmlName = "oval";

        public override void ReadXml(ReadContext context)
        {
            using (ReadContext element = context.Read(VmlConstants.VmlNamespace + xmlName))
                ReadXmlContent(element);
        }

        public override void WriteXml(WriteContext context)
        {
            using (WriteContext element = context.Write(VmlConstants.VmlNamespace + xmlName))
                WriteXmlContent(element);
        }
    }
}
