/*
 * Describes a color by three linear RGB components, kept as floats scaled by 100000. They
 * round-trip through the "r", "g" and "b" attributes of a "scrgbClr" element, and the ColorBase
 * helpers read and write any color transforms inside the same element.
 */
using Office.Core.Serialization;
using System.Windows.Media;

namespace Office.Drawing
{
    public class ScRgbColor : ColorBase
    {
        private float r, g, b;

        protected override System.Windows.Media.Color ResolveRawColor(ColorScheme colorScheme)
        {
            // Each stored value is divided by 100000 to give a linear scRGB component, and alpha
            // is fixed at 1, so r = 50000 becomes 0.5.
            return System.Windows.Media.Color.FromScRgb(1, r / 100000.0f, g / 100000.0f, b / 100000.0f);
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var c = context.Read("scrgbClr"))
            {
                r = c.GetFloat("r");
                g = c.GetFloat("g");
                b = c.GetFloat("b");
                ReadTransforms(c);
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("scrgbClr"))
            {
                c.SetFloat("r", r);
                c.SetFloat("g", g);
                c.SetFloat("b", b);
                WriteTransforms(c);
            }
        }
    }
}
