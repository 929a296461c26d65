/*
 * Declares a pivot-table type that plugs into Office XML serialization through the
 * IOfficeXmlSerializable ReadXml and WriteXml members.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    internal class Tuples : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            throw new NotImplementedException();
        }

        public void WriteXml(WriteContext context)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
