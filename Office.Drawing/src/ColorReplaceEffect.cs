/*
 * Holds a single color for an Effect subclass and round-trips it through a "clrRepl" element:
 * reading passes that element's context to ColorBase.ReadColor, and writing emits the stored
 * ColorBase as the element's child.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
    internal class ColorReplaceEffect : Effect
    {
        private ColorBase color;

        public ColorBase Color
        {
            get { return color; }
            set { color = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var c = context.Read("clrRepl"))
            {
                this.Color = ColorBase.ReadColor(c);
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("clrRepl"))
            {
                c.WriteElement(this.Color);
            }
        }
    }
}
