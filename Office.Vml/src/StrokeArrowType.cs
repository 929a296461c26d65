using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The arrowheads at the ends of a line.
    /// </summary>
    public enum StrokeArrowType
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("block")]
        Block,
        [XmlEnum("classic")]
        Classic,
        [XmlEnum("oval")]
        Oval,
        [XmlEnum("diamond")]
        Diamond,
        [XmlEnum("open")]
        Open
    }
}
