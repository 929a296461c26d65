using System.Windows.Media;
namespace Office.Drawing
{
    /// <summary>
    /// Reading and writing come from PercentTransform.
    /// </summary>
    public class BlueTransform : PercentTransform
    {
        protected override string XmlName
        {
            get
            {
                return "blue";
            }
        }

        /// <summary>
        /// Sets the linear blue component to the ratio.
        /// </summary>
        public override Color Apply(Color c)
        {
            return Color.FromScRgb(c.ScA, c.ScR, c.ScG, (float)Ratio);
        }
    }
}
