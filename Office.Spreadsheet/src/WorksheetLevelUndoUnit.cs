/*
 * Base undo unit bound to one worksheet; by default it never merges with another unit, and
 * subclasses supply Do.
 */
using Office.Core;

namespace Office.Spreadsheet
{
	internal abstract class WorksheetLevelUndoUnit : IUndoUnit
	{
		protected Worksheet Worksheet;
		public WorksheetLevelUndoUnit(Worksheet worksheet)
		{
			this.Worksheet = worksheet;
		}

		public virtual bool Merge(IUndoUnit unit)
		{
			return false;
		}

		public abstract void Do();
	}
}
