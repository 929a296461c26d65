/*
 * Declares three serializable types that PivotTableDefinition uses for its filters list and for
 * its rowHierarchiesUsage and colHierarchiesUsage elements. None of them holds any state, and
 * every ReadXml and WriteXml here throws NotSupportedException. PivotTableDefinition reads filters
 * through a list read and the two usage types through single optional element reads, and it writes
 * them back the same way.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    class PivotFilter : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            throw new System.NotSupportedException();
        }

        public void WriteXml(WriteContext context)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }

    class RowHiecharchiesUsage : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            throw new System.NotSupportedException();
        }

        public void WriteXml(WriteContext context)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }

    class ColumnHierarchiesUsage : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            throw new System.NotSupportedException();
        }

        public void WriteXml(WriteContext context)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
