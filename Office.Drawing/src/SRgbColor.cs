/*
 * Represents a color given directly as red, green and blue values, stored in an srgbClr element.
 * Its raw color ignores the scheme it is passed. The base class's ReadTransforms and
 * WriteTransforms handle any transform children after the val attribute.
 */
using System.Text;
using System.Windows.Media;
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing;
using Office.Drawing.Media;
using Office.Drawing.Internals;

namespace Office.Drawing
{
    public class SRgbColor : ColorBase
    {
        Color color;

        /// <summary>
        /// The color keeps its default value until ReadXmlCore assigns one.
        /// </summary>
        public SRgbColor()
        {
        }

        public SRgbColor(Color color)
        {
            this.color = color;
        }

        public Color Color
        {
            get { return color; }
        }

        protected override Color ResolveRawColor(ColorScheme colorScheme)
        {
            return Color;
        }

        #region OfficeXmlSerializationBase Members

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read("srgbClr"))
            {
                string val = c.GetString("val");
                // The hex val gets a leading # so that ColorConverter can parse it as a WPF Color;
                // for example, FF8000 becomes R=255, G=128, B=0.
                color = (Color)ColorConverter.ConvertFromString("#" + val);
                ReadTransforms(c);
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write("srgbClr"))
            {

                // Only R, G and B are written, each as two uppercase hex digits, so alpha is not
                // stored; R=255, G=128, B=0 gives FF8000.
                int red = Color.R;
                int green = Color.G;
                int blue = Color.B;

                string hexString = red.ToString("X2") +
                    green.ToString("X2") +
                    blue.ToString("X2");

                c.SetString("val", hexString);

                WriteTransforms(c);
            }
        }
        #endregion


    }
}
