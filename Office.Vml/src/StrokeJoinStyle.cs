using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// How the segments of a line are joined.
    /// </summary>
    public enum StrokeJoinStyle
    {
        [XmlEnum("round")]
        Round,
        [XmlEnum("bevel")]
        Bevel,
        [XmlEnum("miter")]
        Miter
    }
}
