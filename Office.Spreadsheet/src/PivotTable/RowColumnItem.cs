/*
 * Pivot table item read from and written to an i element: t defaults to Data and r and i to 0 when
 * absent, followed by repeated x index children. Writing passes the same defaults as reading.
 */
using System.Collections.Generic;
using Office.Core.Serialization;
using RowColumnIndex = Office.Spreadsheet.Data.Index;

namespace Office.Spreadsheet.PivotTable
{
    internal class RowColumnItem : IOfficeXmlSerializable
    {
        #region Fields
        private ItemType _t;
        private int _r;
        private int _i;
        private readonly List<RowColumnIndex> _x = new List<RowColumnIndex>();
        #endregion Fields

        public void ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read("i"))
            {
                _t = c.GetOptionalEnum("t", ItemType.Data);
                _r = c.GetOptionalInteger("r", 0);
                _i = c.GetOptionalInteger("i", 0);
                // Clearing first makes a second ReadXml on the same instance replace the indexes
                // instead of adding to them.
                _x.Clear();
                _x.AddRange(c.ReadOptionalWhile<RowColumnIndex>("x"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write("i"))
            {
                c.SetOptionalEnum("t", _t, ItemType.Data);
                c.SetOptionalInteger("r", _r, 0);
                c.SetOptionalInteger("i", _i, 0);
                c.WriteElements(_x);
            }
        }
    }
}
