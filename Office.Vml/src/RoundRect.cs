/*
 * Wraps the shape content handled by ShapeBase in a VML roundrect element, overriding ReadXml and
 * WriteXml directly rather than ReadXmlCore.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    class RoundRect :ShapeBase
    {
        internal const string xmlName = "roundrect";

        public override void ReadXml(ReadContext context)
        {
            using (ReadContext element = context.Read(VmlConstants.VmlNamespace + "roundrect"))
               ReadXmlContent(element);
            
        }

        public override void WriteXml(WriteContext context)
        {
            using (WriteContext element = context.Write(VmlConstants.VmlNamespace + "roundrect"))
                WriteXmlContent(element);
           
        }
    }
}
