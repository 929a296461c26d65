using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The regroup ids of a drawing (o:regrouptable), one entry each.
    /// </summary>
    internal class RegroupTable : IOfficeXmlSerializable
    {
        internal const string xmlName = "regrouptable";

        public Ext? Ext { get; set; }

        readonly List<Entry> _entries = new List<Entry>();

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                Ext = c.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _entries.Clear();
                _entries.AddRange(c.ReadOptionalWhile<Entry>("entry"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                c.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", Ext);
                c.WriteElements(_entries);
            }
        }
    }
}
