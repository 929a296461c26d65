using System;
using Office.Core;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The workbook's undo scope: while it is open it is the workbook's current scope, so nested
	/// edits add to it instead of opening scopes of their own.
	/// </summary>
	internal class UndoUnitScope : Office.Core.UndoUnitScope, IDisposable
	{
		private readonly Workbook _workbook;

		public UndoUnitScope(ICompositeUndoUnit unit, Workbook workbook, UndoManager manager)
			: base(unit, manager)
		{
			_workbook = workbook;
			_workbook.CurrentUndoScope = this;
		}

		public new void Dispose()
		{
			base.Dispose();
			if (_workbook.CurrentUndoScope == this)
				_workbook.CurrentUndoScope = null;
		}
	}
}
