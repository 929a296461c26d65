using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// Marks a shape as a complex shape (o:complex).
    /// </summary>
    internal class Complex : ShapeElement
    {
        internal const string xmlName = "complex";

        public Ext? Ext { get; set; }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
            }
        }
    }
}
