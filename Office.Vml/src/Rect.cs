/*
 * Reads and writes a VML rect element. Both directions open the element in the VML namespace and
 * pass everything inside it to the base class's shared content methods.
 */
using Office.Core.Serialization;
using Office.Drawing;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// Rect element, which has only the shared shape content.
    /// </summary>
    class Rect :ShapeBase
    {
        internal const string xmlName = "rect";

        public override void ReadXml(ReadContext context)
        {
            using (var rc = context.Read(VmlConstants.VmlNamespace + "rect"))
            {
				this.ReadXmlContent(rc);
            }
        }

        public override void WriteXml(WriteContext context)
        {
			using (var wc = context.Write(VmlConstants.VmlNamespace + "rect"))
			{
				this.WriteXmlContent(wc);
			}
        }
    }
}
