using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The width of an arrowhead.
    /// </summary>
    public enum StrokeArrowWidth
    {
        [XmlEnum("narrow")]
        Narrow,
        [XmlEnum("medium")]
        Medium,
        [XmlEnum("wide")]
        Wide
    }
}
