/*
 * Maps path shading shapes to XML text, where Rectangle is written "rect"; a lone value becomes a
 * path element, and Shape is the default.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="path", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum PathShadeType {
        [XmlEnum(Name="shape")]
        Shape,

        [XmlEnum(Name="circle")]
        Circle,

        [XmlEnum(Name="rect")]
        Rectangle,
    }
}
