using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The blocks of shape ids a drawing uses (o:idmap): a comma-separated list of block
    /// numbers.
    /// </summary>
    public class IdMap : IOfficeXmlSerializable
    {
        internal const string xmlName = "idmap";

        public Ext? Ext { get; set; }
        public string Data { get; set; }

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                Data = c.GetOptionalString("data");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                c.SetOptionalString("data", Data);
            }
        }
    }
}
