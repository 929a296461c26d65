/*
 * Maps on, off and default to XML text; it is declared internal, so only this assembly can use it.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    enum OnOffStyleType {
        [XmlEnum(Name="on")]
        On,

        [XmlEnum(Name="off")]
        Off,

        [XmlEnum(Name="def")]
        Default,
    }
}
