/*
 * Three comment-handling options, written to XML as none, asDisplayed and atEnd.
 */
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    public enum CellComments
    {
        [XmlEnum("none")]
        None = 0,
        [XmlEnum("asDisplayed")]
        AsDisplayed = 1,
        [XmlEnum("atEnd")]
        AtEnd = 2
    }
}
