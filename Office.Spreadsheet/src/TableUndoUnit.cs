/*
 * Base for undo units that act on a table in a worksheet; subclasses supply Do, and Merge always
 * returns false.
 */
using Office.Core;

namespace Office.Spreadsheet
{
	internal abstract class TableUndoUnit : IUndoUnit {
		protected readonly Worksheet worksheet;
		protected readonly Table table;

		public abstract void Do();

		protected TableUndoUnit(Worksheet worksheet, Table table) {
			this.worksheet = worksheet;
			this.table = table;
		}

		public bool Merge(IUndoUnit unit) {
			return false;
		}
	}
}
