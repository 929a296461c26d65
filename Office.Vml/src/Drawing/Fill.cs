/*
 * Reads and writes the Office-namespace fill element with two optional attributes: a VML-namespace
 * ext attribute parsed into a nullable Ext enum, and an unqualified type string. WriteXml mirrors
 * ReadXml attribute for attribute.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The Office extension of a VML fill (o:fill, inside v:fill): the extended fill type,
    /// kept as written.
    /// </summary>
    public class Fill : IOfficeXmlSerializable
    {
        internal const string xmlName = "fill";

        public Ext? Ext { get; set; }
        public string Type { get; set; }

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                // The ext attribute is qualified with the VML namespace, even though the element
                // itself is in the Office namespace.
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                Type = c.GetOptionalString("type");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                c.SetOptionalString("type", Type);
            }
        }
    }
}
