/*
 * Undo unit that puts a removed cell back into its worksheet at the address it had when the unit
 * was created.
 */
using Office.Core;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Undo unit for remove cell functions.
    /// </summary>
    internal class RemoveCellUndoUnit : IUndoUnit
    {
        public RemoveCellUndoUnit(Cell cell)
        {
            this._cell = cell;
            _address = cell.Address;
        }

        public void Do()
        {
            _cell.Worksheet.AddCellAt(_cell, _address);
        }

        /// <summary>
        /// Returning false keeps each removal as a separate undo step.
        /// </summary>
        public bool Merge(IUndoUnit unit)
        {
            return false;
        }

        private readonly Cell _cell;
        private readonly CellAddress _address;
    }
}
