using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// How the colours of a gradient fill are blended.
    /// </summary>
    public enum FillMethod
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("linear")]
        Linear,
        [XmlEnum("sigma")]
        Sigma,
        [XmlEnum("any")]
        Any,
        [XmlEnum("linear sigma")]
        LinearSigma
    }
}
