using System;
using Office.Core;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Undo step that restores a stored selection onto the range's own worksheet. It never merges
    /// with other units.
    /// </summary>
    internal class SetSelectionUndoUnit : IUndoUnit
    {
        private readonly Range _selection;
        
        public SetSelectionUndoUnit(Range selection)
        {
            _selection = selection;
        }

        public void Do()
        {
            _selection.Worksheet.Selection = _selection;
        }

        #region IUndoUnit Members

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }

        #endregion
    }
}
