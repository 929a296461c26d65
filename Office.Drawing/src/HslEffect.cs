/*
 * Holds the hue, saturation and luminance values of an effect and maps them to the "hue", "sat"
 * and "lum" attributes of an "hsl" element. Reading and writing both use 0 as the default for
 * every attribute.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    public class HslEffect : Effect
    {
        private double hue, lum, sat;

        #region Public Interface
        public double Hue
        {
            get { return hue; }
            set { hue = value; }
        }
        public double Saturation
        {
            get { return sat; }
            set { sat = value; }
        }
        public double Luminance
        {
            get { return lum; }
            set { lum = value; }
        }
        #endregion

        #region IOfficeSerializableAs Members
        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using (var oc = context.Read("hsl"))
            {
                // Hue goes through the positive fixed angle conversion, while saturation and
                // luminance go through the percent conversion. The three properties therefore hold
                // values in the units those helpers produce.
                this.Hue = oc.GetOptionalPositiveFixedAngle("hue", 0);
                this.Saturation = oc.GetOptionalPercent("sat", 0);
                this.Luminance = oc.GetOptionalPercent("lum", 0);
            }
        }
        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            using (var oc = context.Write("hsl"))
            {
                oc.SetOptionalPositiveFixedAngle("hue", this.Hue, 0);
                oc.SetOptionalPercent("sat", this.Saturation, 0);
                oc.SetOptionalPercent("lum", this.Luminance, 0);
            }
        }
        #endregion
    }
}
