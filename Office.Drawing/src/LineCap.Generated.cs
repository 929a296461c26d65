/*
 * Maps line cap styles to XML text, so Round is written "rnd"; an unset LineCap field holds Round,
 * since it is value 0.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="cap", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum LineCap {
        [XmlEnum(Name="rnd")]
        Round,

        [XmlEnum(Name="sq")]
        Square,

        [XmlEnum(Name="flat")]
        Flat,
    }
}
