/*
 * Implements the stretch fill mode. It reads and writes a "stretch" element holding an optional
 * "fillRect" relative rectangle, and applying it only sets the brush's Stretch to Fill.
 */
using Office.Core.Serialization;
using System.Windows;
using System.Windows.Media;

namespace Office.Drawing
{
    internal class StretchInfoProperties : FillModeProperties
    {
        private RelativeRectangle fillRect;
        public RelativeRectangle FillRectangle
        {
            get { return fillRect; }
            set { fillRect = value; }
        }

        internal override void ReadXmlCore(Core.Serialization.ReadContext context)
        {
            using (ReadContext c = context.Read("stretch"))
            {
                this.fillRect = c.ReadOptionalElementAs<RelativeRectangle>("fillRect");
            }
        }

        internal override void WriteXmlCore(Core.Serialization.WriteContext context)
        {
            using (WriteContext c = context.Write("stretch"))
            {
                c.WriteOptionalElementAs(this.fillRect, "fillRect");
            }
        }

        public override void Apply(ImageBrush brush)
        {
            brush.Stretch = Stretch.Fill;
        }
    }
}
