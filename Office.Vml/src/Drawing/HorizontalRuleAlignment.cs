using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// Where a rule aligns its shapes (o:r how).
    /// </summary>
    public enum HorizontalRuleAlignment
    {
        [XmlEnum("top")]
        Top,
        [XmlEnum("middle")]
        Middle,
        [XmlEnum("bottom")]
        Bottom,
        [XmlEnum("left")]
        Left,
        [XmlEnum("center")]
        Center,
        [XmlEnum("right")]
        Right
    }
}
