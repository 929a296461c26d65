/*
 * Undo unit that, when Do runs, sets the captured table's Style to the style given at
 * construction; Merge always returns false, so units never combine.
 */
using Office.Core;

namespace Office.Spreadsheet
{
    internal class TableStyleUndoUnit : IUndoUnit
    {
        private readonly Table table;
        private readonly TableStyle tableStyle;

        public TableStyleUndoUnit(Table table, TableStyle tableStyle)
        {
            this.table = table;
            this.tableStyle = tableStyle;
        }

        public void Do()
        {
            table.Style = tableStyle;
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
    }
}
