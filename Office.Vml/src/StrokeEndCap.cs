using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The caps at the ends of a line.
    /// </summary>
    public enum StrokeEndCap
    {
        [XmlEnum("flat")]
        Flat,
        [XmlEnum("square")]
        Square,
        [XmlEnum("round")]
        Round
    }
}
