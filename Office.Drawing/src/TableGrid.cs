/*
 * Holds a table's column definitions as the "gridCol" children of a "tblGrid" element, read as a
 * list and written back in list order.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Drawing
{
    internal class TableGrid : IOfficeXmlSerializable
    {
        private const string xmlName = "tblGrid";
        private readonly List<TableColumn> gridCol = new List<TableColumn>();

        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (var rc = context.Read(TableGrid.xmlName))
            {
                // Clearing first makes a second read replace the columns instead of appending to
                // them.
                this.gridCol.Clear();
                this.gridCol.AddRange(rc.ReadOptionalWhile<TableColumn>("gridCol"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (var rc = context.Write(TableGrid.xmlName))
            {
                rc.WriteElements(this.gridCol);
            }
        }

        #endregion
    }
}
