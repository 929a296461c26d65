/*
 * Undo unit for a deleted cell range; it never merges with another unit.
 */
namespace Office.Spreadsheet
{
    using System;
    using Office.Core;

    internal class DeleteCellsRangeUndoUnit : IUndoUnit
    {
        #region IUndoUnit Members

        public void Do()
        {
            throw new System.NotImplementedException();
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }

        #endregion
    }
}
