/*
 * Undo unit that, when run, assigns the value captured at construction to the target cell's Value.
 */
namespace Office.Spreadsheet
{
    internal class SetCellValueUndoUnit : CellUndoUnit
    {
        private readonly object _value;
        public SetCellValueUndoUnit(Cell target, object value)
            : base(target)
        {
            _value = value;
        }
        public override void Do()
        {
            _target.Value = _value;
        }
    }
}
