using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// How a shape is rendered in black and white mode (o:bwmode, o:bwpure, o:bwnormal).
    /// </summary>
    public enum BWMode
    {
        [XmlEnum("color")]
        Color,
        [XmlEnum("auto")]
        Auto,
        [XmlEnum("grayScale")]
        GrayScale,
        [XmlEnum("lightGrayscale")]
        LightGrayscale,
        [XmlEnum("inverseGray")]
        InverseGray,
        [XmlEnum("grayOutline")]
        GrayOutline,
        [XmlEnum("highContrast")]
        HighContrast,
        [XmlEnum("black")]
        Black,
        [XmlEnum("white")]
        White,
        [XmlEnum("hide")]
        Hide,
        [XmlEnum("undrawn")]
        Undrawn,
        [XmlEnum("blackTextAndLines")]
        BlackTextAndLines
    }
}
