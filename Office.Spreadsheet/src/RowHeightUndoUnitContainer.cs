/*
 * Groups undo steps for a change of one row's height. Merge agrees only when the other unit is
 * also this type, neither holds more than one child, both top children are RowHeightUndoUnit, and
 * both refer to the same Row object.
 */
using Office.Core;
using System.Windows.Threading;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    internal class RowHeightUndoUnitContainer : CompositeUndoUnit
    {
        private readonly Row _row;

        public RowHeightUndoUnitContainer(Row row) : base(StringTable.RowHeight)
        {
            _row = row;
        }

        #region Overrides
        internal override ICompositeUndoUnit GetEmptyClone()
        {
            // The clone keeps the same row but starts with no children.
            return new RowHeightUndoUnitContainer(_row);
        }

        public override bool Merge(IUndoUnit unit)
        {
            RowHeightUndoUnitContainer compositeUnit = unit as RowHeightUndoUnitContainer;
            if (compositeUnit != null)
            {
                if (compositeUnit.Children.Count > 1 || Children.Count > 1)
                {
                    return false;
                }
                RowHeightUndoUnit u1 = Children.Peek() as RowHeightUndoUnit;
                RowHeightUndoUnit u2 = compositeUnit.Children.Peek() as RowHeightUndoUnit;
                if (u1 == null || u2 == null)
                {
                    return false;
                }
                return _row == compositeUnit._row;
            }
            return false;
        }
        #endregion
    }
}
