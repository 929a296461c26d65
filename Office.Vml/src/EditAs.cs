using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The kind of diagram a group or background is edited as.
    /// </summary>
    public enum EditAs
    {
        [XmlEnum("canvas")]
        Canvas,
        [XmlEnum("orgchart")]
        Orgchart,
        [XmlEnum("radial")]
        Radial,
        [XmlEnum("cycle")]
        Cycle,
        [XmlEnum("stacked")]
        Stacked,
        [XmlEnum("venn")]
        Venn,
        [XmlEnum("bullseye")]
        Bullseye
    }
}
