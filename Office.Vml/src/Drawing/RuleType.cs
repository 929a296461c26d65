using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The kinds of diagram rule (o:r type).
    /// </summary>
    public enum RuleType
    {
        [XmlEnum("arc")]
        Arc,
        [XmlEnum("callout")]
        Callout,
        [XmlEnum("connector")]
        Connector,
        [XmlEnum("align")]
        Align
    }
}
