/*
 * Reads and writes a VML line element. The from and to attributes are kept as raw strings, and the
 * rest of the element goes through the ReadXmlContent and WriteXmlContent methods of ShapeBase on
 * the same open context.
 */
using System.Linq;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    internal class Line : ShapeBase
    {
        internal const string xmlName = "line";

        private string from;
        private string to;

        #region IOfficeXmlSerializable Members

        public override void ReadXml(ReadContext context)
        {
            using (ReadContext s = context.Read(VmlConstants.VmlNamespace + "line"))
            {
                this.from = s.GetOptionalString("from");
                this.to = s.GetOptionalString("to");
                // Runs after from and to, so the shared shape content is read only once this
                // element's own attributes are taken.
                this.ReadXmlContent(s);
            }
        }

        public override void WriteXml(WriteContext context)
        {
            using (WriteContext s = context.Write(VmlConstants.VmlNamespace + "line"))
            {
                s.SetOptionalString("from", this.from);
                s.SetOptionalString("to", this.to);
                this.WriteXmlContent(s);
            }
        }

        #endregion
    }
}
