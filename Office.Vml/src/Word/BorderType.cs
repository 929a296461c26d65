using System.Xml.Serialization;

namespace Office.Vml.Word
{
    /// <summary>
    /// The border styles of a Word VML shape border.
    /// </summary>
    public enum BorderType
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("single")]
        Single,
        [XmlEnum("thick")]
        Thick,
        [XmlEnum("double")]
        Double,
        [XmlEnum("hairline")]
        Hairline,
        [XmlEnum("dot")]
        Dot,
        [XmlEnum("dash")]
        Dash,
        [XmlEnum("dotDash")]
        DotDash,
        [XmlEnum("dashDotDot")]
        DashDotDot,
        [XmlEnum("triple")]
        Triple,
        [XmlEnum("thinThickSmall")]
        ThinThickSmall,
        [XmlEnum("thickThinSmall")]
        ThickThinSmall,
        [XmlEnum("thickBetweenThinSmall")]
        ThickBetweenThinSmall,
        [XmlEnum("thinThick")]
        ThinThick,
        [XmlEnum("thickThin")]
        ThickThin,
        [XmlEnum("thickBetweenThin")]
        ThickBetweenThin,
        [XmlEnum("thinThickLarge")]
        ThinThickLarge,
        [XmlEnum("thickThinLarge")]
        ThickThinLarge,
        [XmlEnum("thickBetweenThinLarge")]
        ThickBetweenThinLarge,
        [XmlEnum("wave")]
        Wave,
        [XmlEnum("doubleWave")]
        DoubleWave,
        [XmlEnum("dashedSmall")]
        DashedSmall,
        [XmlEnum("dashDotStroked")]
        DashDotStroked,
        [XmlEnum("threeDEmboss")]
        ThreeDEmboss,
        [XmlEnum("threeDEngrave")]
        ThreeDEngrave,
        [XmlEnum("HTMLOutset")]
        HTMLOutset,
        [XmlEnum("HTMLInset")]
        HTMLInset
    }
}
