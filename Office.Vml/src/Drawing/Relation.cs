using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// One relation of a diagram's relation table (o:rel): the source, destination and
    /// connector shape ids.
    /// </summary>
    internal class Relation : IOfficeXmlSerializable
    {
        internal const string xmlName = "rel";

        public Ext? Ext { get; set; }
        public string IdSource { get; set; }
        public string IdDestination { get; set; }
        public string IdConnector { get; set; }

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                IdSource = c.GetOptionalString("idsrc");
                IdDestination = c.GetOptionalString("iddest");
                IdConnector = c.GetOptionalString("idcntr");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                c.SetOptionalString("idsrc", IdSource);
                c.SetOptionalString("iddest", IdDestination);
                c.SetOptionalString("idcntr", IdConnector);
            }
        }
    }
}
