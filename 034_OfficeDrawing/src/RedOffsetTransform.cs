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
    }
}
