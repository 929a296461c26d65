/*
 * Serializable type that PivotTableDefinition reads and writes for its pivotHierarchies list;
 * ReadXml and WriteXml each throw NotSupportedException.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    internal class PivotHierarchy : IOfficeXmlSerializable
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
