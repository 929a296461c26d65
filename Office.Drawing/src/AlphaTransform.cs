/*
 * Scales a colour's alpha by Ratio and keeps R, G and B, using the alpha element name. With a
 * Ratio of 0.5, alpha 200 becomes (byte)100.
 */
using System.Windows.Media;
using Office.Core;
namespace Office.Drawing
{
    class AlphaTransform : PercentTransform
    {
        protected override string XmlName
        {
            get
            {
                return "alpha";
            }
        }

        public override Color Apply(Color c)
        {
            return Color.FromArgb((byte)(c.A * Ratio), c.R, c.G, c.B);
        }
    }
}
