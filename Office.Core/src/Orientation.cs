/*
 * Page orientation values, serialized to XML as the lower-case names given in XmlEnum.
 */
using System.Xml.Serialization;

namespace Office.Core
{
    public enum Orientation
    {
        [XmlEnum(Name = "default")]
        Default, 
        [XmlEnum(Name = "portrait")]
        Portrait, 
        [XmlEnum(Name = "landscape")]
        Landscape,
    }
}
