using System.Windows.Media;

namespace Office.Drawing
{
    /// <summary>
    /// Red offset transform, serialized as redOff with the percentage handling of its base.
    /// </summary>
    public class RedOffsetTransform : PercentTransform
    {
        protected override string XmlName
        {
            get
            {
                return "redOff";
            }
        }

        /// <summary>
        /// Adds the ratio to the linear red component.
        /// </summary>
        public override Color Apply(Color c)
        {
            return Color.FromScRgb(c.ScA, c.ScR + (float)Ratio, c.ScG, c.ScB);
        }
    }
}
