using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The kinds of VML fill.
    /// </summary>
    public enum FillType
    {
        [XmlEnum("solid")]
        Solid,
        [XmlEnum("gradient")]
        Gradient,
        [XmlEnum("gradientRadial")]
        GradientRadial,
        [XmlEnum("tile")]
        Tile,
        [XmlEnum("pattern")]
        Pattern,
        [XmlEnum("frame")]
        Frame
    }
}
