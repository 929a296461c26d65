using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// How a fill or stroke image keeps its aspect ratio.
    /// </summary>
    public enum ImageAspect
    {
        [XmlEnum("ignore")]
        Ignore,
        [XmlEnum("atMost")]
        AtMost,
        [XmlEnum("atLeast")]
        AtLeast
    }
}
