using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// Single or compound lines.
    /// </summary>
    public enum StrokeLineStyle
    {
        [XmlEnum("single")]
        Single,
        [XmlEnum("thinThin")]
        ThinThin,
        [XmlEnum("thinThick")]
        ThinThick,
        [XmlEnum("thickThin")]
        ThickThin,
        [XmlEnum("thickBetweenThin")]
        ThickBetweenThin
    }
}
