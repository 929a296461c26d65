/*
 * Holds the horizontal and vertical scale factors of an "xfrm" effect element. Both factors are
 * read and written through the SerializationHelper percent helpers, with 100000 passed as the
 * default on both sides.
 */
using Office.Core;
using Office.Core.Serialization;
using System.Windows;

namespace Office.Drawing
{
    public class TransformEffect : Effect
    {
        double sx;
        double sy;

        public double Sx
        {
            get { return sx; }
            set { sx = value; }
        }

        public double Sy
        {
            get { return sy; }
            set { sy = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var rc = context.Read("xfrm"))
            {
                // Sx and Sy are read independently, so either attribute may be missing while the
                // other is present.
                this.Sx = SerializationHelper.GetOptionalPercent(rc, "sx", 100000);
                this.Sy = SerializationHelper.GetOptionalPercent(rc, "sy", 100000);
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var rc = context.Write("xfrm"))
            {
                SerializationHelper.SetOptionalPercent(rc, "sx", this.Sx, 100000);
                SerializationHelper.SetOptionalPercent(rc, "sy", this.Sy, 100000);
            }
        }
    }
}
