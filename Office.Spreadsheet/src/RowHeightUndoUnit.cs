/*
 * Undo unit that records a row's height, which may be null, when it is built and restores that
 * height when it runs; it never merges.
 */
namespace Office.Spreadsheet
{
    using Office.Core;

    internal class RowHeightUndoUnit : IUndoUnit
    {
        private readonly Row Row;
        private readonly double? value;
        public RowHeightUndoUnit(Row row)
        {
            Row = row;
            value = row.Height;
        }

        public void Do()
        {
            Row.Height = value;
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
    }
}
