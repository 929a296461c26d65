/*
 * Declares two internal types that take part in Office XML serialization through
 * IOfficeXmlSerializable, each with ReadXml and WriteXml methods. Neither type has any fields.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    internal class CacheHierarchy : IOfficeXmlSerializable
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

    internal class PCDKPI : IOfficeXmlSerializable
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
