/*
 * Dependency-graph node for a range. It registers itself as a dependent of each non-empty cell in
 * the range, then uses weak subscriptions to cells being added or moved to keep that set current.
 */
using System;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Graph node representing a range of cells.
	/// </summary>
	internal sealed class RangeNode : RangeNodeBase
	{
		private readonly Range _range;

		public RangeNode( Range range )
		{
			_range = range;

			foreach( Cell cell in range.GetNonEmptyCells() )
			{
				cell.AddDependent( this );
			}

			range.Worksheet.AddWeakCellAdded( onCellAdded );
			range.Worksheet.AddWeakCellMoved( onCellMoved );
		}

		public override string ToString()
		{
			return string.Format( "{0}[{1}]", base.ToString(), _range.Label );
		}

		private void onCellMoved( object sender, CellMovedArgs args )
		{
			bool originContains = this.Range.Contains( args.Origin );
			bool cellContains = this.Range.Contains( args.Cell );

			// Nothing changes when the cell was inside the range both before and after the move,
			// or outside both times. For range A1:A3, a move from A2 to B2 removes the dependency,
			// and a move from B2 to A2 adds it.
			if( cellContains == originContains )
				return;

			IDependencyNode node = args.Cell;

			if( originContains )
				node.RemoveDependent( this );
			else
				node.AddDependent( this );
		}

		public Range Range
		{
			get { return _range; }
		}

		private void onCellAdded( object sender, CellEventArgs args )
		{
			Cell cell = args.Cell;

			if( this.Range.Contains( cell ) )
				cell.AddDependent( this );
		}
	}
}
