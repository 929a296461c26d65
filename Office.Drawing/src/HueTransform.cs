/*
 * A colour transform that reads and writes a hue angle as the val attribute of a hue element.
 * Apply converts the colour to HslColor, sets only H from that angle and converts back.
 */
using System.Windows.Media;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class HueTransform : ColorTransform
    {
        private int angle;

        public int Angle
        {
            get { return angle; }
            set { angle = value; }
        }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var p = context.Read("hue"))
			{
				Angle = p.GetInteger("val");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var p = context.Write("hue"))
			{
				p.SetInteger("val", Angle);
			}
		}

        /// <summary>
        /// Sets the hue to Angle, read in 60000ths of a degree.
        /// </summary>
        public override Color Apply(Color c)
        {
            // The conversions to HslColor and back on return let the hue be set directly; an Angle
            // of 5400000 gives H = 90.
            HslColor hslColor = c;
            hslColor.H = Angle / 60000.0;
            return hslColor;
        }
    }
}
