/*
 * Immutable row and column pair; Meaninful is true when either part is positive, so (0, 0) or
 * negative values count as an empty span.
 */
using Office.Core;

namespace Office.Spreadsheet
{
    public struct CellSpan
    {
        public CellSpan(int row, int column)
        {
            this._row = row;
            this._column = column;
        }

        public int Row
        {
            get { return _row; }
        }

        public int Column
        {
            get { return _column; }
        }

        readonly int _row;
        readonly int _column;

        internal bool Meaninful { get { return Row > 0 || Column > 0; } }
    }
}
