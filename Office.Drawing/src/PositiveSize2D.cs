/*
 * A width and height held in the converter's units and stored in EMU as cx and cy attributes. The
 * caller supplies the element name for both read and write.
 */
using Office.Drawing.Internals;
using Office.Core.Serialization;
namespace Office.Drawing
{
    public class PositiveSize2D : IOfficeXmlSerializableAs
    {
        public PositiveSize2D()
        {
        }

        public PositiveSize2D(double w, double h)
        {
            Width = w;
            Height = h;
        }


        private double cx, cy;

        public double Width
        {
            get { return cx; }
            set { cx = value; }
        }

        public double Height
        {
            get { return cy; }
            set { cy = value; }
        }



        void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
        {
            using (var r = context.Read(name))
            {
                // Both attributes are read as required 64-bit integers and converted at once, so
                // Width and Height never hold raw EMU values.
                Width = EmuConverter.FromEmu(r.GetInteger64("cx"));
                Height = EmuConverter.FromEmu(r.GetInteger64("cy"));
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
        {
            using (var r = context.Write(name))
            {
                // ToEmu converts back on write, so a read followed by a write passes through
                // EmuConverter twice. Any rounding it does shows up in the saved cx and cy.
                r.SetInteger64("cx", EmuConverter.ToEmu(Width));
                r.SetInteger64("cy", EmuConverter.ToEmu(Height));
            }
        }
    }
}
