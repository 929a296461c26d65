/*
 * Internal formula kinds, which XmlSerializer reads and writes as normal, array, dataTable and
 * shared.
 */
using System;
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    internal enum CellFormulaType
    {
        [XmlEnum("normal")]
        Normal = 0,
        [XmlEnum("array")]
        Array = 1,
        [XmlEnum("dataTable")]
        DataTable = 2,
        [XmlEnum("shared")]
        Shared = 3
    }
}
