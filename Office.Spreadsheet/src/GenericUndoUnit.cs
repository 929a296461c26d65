/*
 * Undo unit that runs a stored action on stored data each time Do is called and never merges with
 * another unit.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet
{
	internal class GenericUndoUnit<T> :
		IUndoUnit
	{
		private readonly T data;
		private readonly Action<T> action;

		public GenericUndoUnit( T data, Action<T> action )
		{
			this.data = data;
			this.action = action;
		}

		#region IUndoUnit members

		public void Do() { action( data ); }

		public bool Merge( IUndoUnit unit ) { return false; }
		#endregion IUndoUnit members
	}
}
