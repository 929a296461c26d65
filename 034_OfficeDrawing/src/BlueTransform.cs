using System.Windows.Media;
namespace Office.Drawing
{
    /// <summary>
    /// Only the element name differs. Reading, writing and Apply all come from PercentTransform.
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
    }
}
