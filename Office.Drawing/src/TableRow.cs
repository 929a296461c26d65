/*
 * Reads and writes a table row element named tr. The row holds its height attribute h, its tc
 * cells in document order, and an optional extension list.
 */
using System.Collections.Generic;

using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Drawing
{
    class TableRow : IOfficeXmlSerializable
    {
        internal const string xmlName = "tr";

        readonly List<TableCell> tc = new List<TableCell>();
        OfficeArtExtensionList extLst;
        double h;

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(xmlName))
            {
                // The height is kept as the double returned by EmuConverter.FromEmu, and WriteXml
                // turns it back into EMU with ToEmu.
                h = EmuConverter.FromEmu(c.GetInteger("h"));
                // The cell list is cleared first, so reading into a reused row replaces its cells
                // instead of appending to them.
                this.tc.Clear();
                this.tc.AddRange(c.ReadOptionalWhile<TableCell>("tc"));
                this.extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
            }
        }


        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(xmlName))
            {
                c.SetInteger64("h", EmuConverter.ToEmu(h));
                // Cells are written in list order, after the h attribute and before extLst, which
                // mirrors the read order.
                c.WriteElements(this.tc);
                c.WriteOptionalElement(this.extLst);
            }
        }

    }
}
