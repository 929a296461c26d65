using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The most recently used colours (o:colormru), a comma-separated list.
    /// </summary>
    internal class ColorMru : IOfficeXmlSerializable
    {
        internal const string xmlName = "colormru";

        public Ext? Ext { get; set; }
        public string Colors { get; set; }

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                Colors = c.GetOptionalString("colors");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                c.SetOptionalString("colors", Colors);
            }
        }
    }
}
