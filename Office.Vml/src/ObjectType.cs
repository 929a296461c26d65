using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The kinds of object a spreadsheet VML shape stands for (x:ClientData ObjectType).
    /// </summary>
    public enum ObjectType
    {
        [XmlEnum("Button")]
        Button,
        [XmlEnum("Checkbox")]
        Checkbox,
        [XmlEnum("Dialog")]
        Dialog,
        [XmlEnum("Drop")]
        Drop,
        [XmlEnum("Edit")]
        Edit,
        [XmlEnum("GBox")]
        GBox,
        [XmlEnum("Label")]
        Label,
        [XmlEnum("LineA")]
        LineA,
        [XmlEnum("List")]
        List,
        [XmlEnum("Movie")]
        Movie,
        [XmlEnum("Note")]
        Note,
        [XmlEnum("Pict")]
        Pict,
        [XmlEnum("Radio")]
        Radio,
        [XmlEnum("RectA")]
        RectA,
        [XmlEnum("Scroll")]
        Scroll,
        [XmlEnum("Spin")]
        Spin,
        [XmlEnum("Shape")]
        Shape,
        [XmlEnum("Group")]
        Group,
        [XmlEnum("Rect")]
        Rect
    }
}
