/*
 * Kinds of cell value. Each XmlEnum gives its short XML token, such as n for Number and inlineStr
 * for InlineString.
 */
using System;
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    public enum CellType
    {
        [XmlEnum("n")]
        Number = 0,
        [XmlEnum("b")]
        Boolean = 1,
        [XmlEnum("e")]
        Error = 2,
        [XmlEnum("s")]
        SharedString = 3,
        [XmlEnum("str")]
        FormulaString = 4,
        [XmlEnum("inlineStr")]
        InlineString = 5
	}
}
