/*
 * Base for undo units that act on a parent group and one of its child groups; subclasses supply
 * Do, and Merge always returns false.
 */
using Office.Core;
using Office.Spreadsheet.Internals;

namespace Office.Spreadsheet {
	internal abstract class GroupUndoUnit : IUndoUnit {
		protected readonly Group Parent;
		protected readonly ChildGroup Child;

		public abstract void Do();

		protected GroupUndoUnit(Group parent, ChildGroup child) {
			Parent = parent;
			Child = child;
		}

		public bool Merge(IUndoUnit unit) {
			return false;
		}
	}	
}
