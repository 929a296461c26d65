using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The length of an arrowhead.
    /// </summary>
    public enum StrokeArrowLength
    {
        [XmlEnum("short")]
        Short,
        [XmlEnum("medium")]
        Medium,
        [XmlEnum("long")]
        Long
    }
}
