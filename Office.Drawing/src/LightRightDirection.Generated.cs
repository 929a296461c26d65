/*
 * Maps eight directions to one- or two-letter XML codes such as "tl" and "br"; a value serialized
 * alone is written as a dir element. Its default value is TopLeft, the first member.
 */
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="dir", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum LightRightDirection {
        [XmlEnum(Name="tl")]
        TopLeft,

        [XmlEnum(Name="t")]
        Top,

        [XmlEnum(Name="tr")]
        TopRight,

        [XmlEnum(Name="l")]
        Left,

        [XmlEnum(Name="r")]
        Right,

        [XmlEnum(Name="bl")]
        BottomLeft,

        [XmlEnum(Name="b")]
        Bottom,

        [XmlEnum(Name="br")]
        BottomRight,
    }
}
