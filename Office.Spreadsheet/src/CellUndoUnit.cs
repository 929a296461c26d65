using Office.Core;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Base of the undo units that put one cell back the way it was.
	/// </summary>
	internal abstract class CellUndoUnit : IUndoUnit
	{
		protected readonly Cell _target;

		protected CellUndoUnit(Cell target)
		{
			_target = target;
		}

		public abstract void Do();

		public bool Merge(IUndoUnit unit)
		{
			return false;
		}
	}
}
