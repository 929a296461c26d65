using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The picture format of a linked OLE object.
    /// </summary>
    public enum OleLinkType
    {
        [XmlEnum("Picture")]
        Picture,
        [XmlEnum("Bitmap")]
        Bitmap,
        [XmlEnum("EnhancedMetaFile")]
        EnhancedMetaFile
    }
}
