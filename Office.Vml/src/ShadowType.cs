using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The kinds of VML shadow.
    /// </summary>
    public enum ShadowType
    {
        [XmlEnum("single")]
        Single,
        [XmlEnum("double")]
        Double,
        [XmlEnum("emboss")]
        Emboss,
        [XmlEnum("perspective")]
        Perspective
    }
}
