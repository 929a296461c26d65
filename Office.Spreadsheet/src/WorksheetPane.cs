/*
 * A pane is one scrollable view onto a worksheet, identified by which of the worksheet's four pane
 * slots holds it. It keeps a top-left corner and a width and height measured like column widths
 * and row heights. recompute walks column widths and row heights from that corner to find how many
 * columns and rows fit, then brings the observable Rows, Columns and Cells collections in line
 * with that span. Changing Top or Left forces a full resync and pushes the new value to panes on
 * the same row or column band. Worksheet change events re-run the sync, and EnableEvents only
 * recomputes after DisableEvents, since the constructor already subscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Office.Spreadsheet {
	public class WorksheetPane : IWorksheetFragment, INotifyPropertyChanged {
		/// <summary>
		/// Subscribes to worksheet changes without recomputing, so the spans stay zero and the
		/// collections stay empty until a size, corner or change event triggers recompute.
		/// </summary>
		public WorksheetPane(Worksheet worksheet) {
			_worksheet = worksheet;

			enableEvents( false );
		}
		public bool IsActive {
			get {
				return Worksheet.ActivePane == this;
			}
		}

		/// <summary>
		/// Only left-hand panes report the split pane's width; right-hand panes, and a sheet with
		/// no split pane, get null.
		/// </summary>
		public double? SplitWidth {
			get {
				if( Worksheet.View.Pane == null )
					return null;

				switch( PaneType ) {
				case PaneType.BottomLeft:
				case PaneType.TopLeft:
					return Worksheet.View.Pane.Width;
				default:
					return null;
				}
			}
		}
		/// <summary>
		/// With no split width, a left-hand pane sums ActualWidth over ColumnCount columns from
		/// Left; for example, ColumnCount 2 with Left 3 sums columns 3 and 4.
		/// </summary>
		public double? DesiredWidth {
			get {
				if( SplitWidth != null )
					return SplitWidth;

				switch( PaneType ) {
				case PaneType.BottomLeft:
				case PaneType.TopLeft:
					Pane pane = _worksheet.View.Pane;
					if( pane == null )
						return null;

					if( pane.ColumnCount != null ) {
						int count = pane.ColumnCount.Value;
						double result = 0;
						for( int col = Left; col < Left + count; col++ )
							result += Worksheet.Columns[ col ].ActualWidth;
						return result;
					}

					return null;
				default:
					return null;
				}
			}
		}
		public double? DesiredHeight {
			get {
				if( SplitHeight != null )
					return SplitHeight;

				switch( PaneType ) {
				case PaneType.TopRight:
				case PaneType.TopLeft:
					Pane pane = _worksheet.View.Pane;
					if( pane == null )
						return null;

					if( pane.RowCount != null ) {
						int count = pane.RowCount.Value;
						double result = 0;
						for( int row = Top; row < Top + count; row++ )
							result += Worksheet.Rows[ row ].ActualHeight;
						return result;
					}

					return null;
				default:
					return null;
				}
			}
		}
		/// <summary>
		/// Only top panes report the split height; the BottomLeft case falls through to null like
		/// the other bottom pane.
		/// </summary>
		public double? SplitHeight {
			get {
				if( Worksheet.View.Pane == null )
					return null;

				switch( PaneType ) {
				case PaneType.TopRight:
				case PaneType.TopLeft:
					return Worksheet.View.Pane.Height;
				case PaneType.BottomLeft:
				default:
					return null;
				}
			}
		}
		/// <summary>
		/// Found by reference comparison against the worksheet's four pane slots; a pane held in
		/// none of them throws.
		/// </summary>
		internal PaneType PaneType {
			get {
				if( Worksheet.TopLeftPane == this )
					return PaneType.TopLeft;
				if( _worksheet.TopRightPane == this )
					return PaneType.TopRight;
				if( _worksheet.BottomLeftPane == this )
					return PaneType.BottomLeft;
				if( _worksheet.BottomRightPane == this )
					return PaneType.BottomRight;
				throw new NotSupportedException();
			}
		}

		internal void EnableEvents() {
			enableEvents( true );
		}
		/// <summary>
		/// The flag stops handlers being attached twice, so a second call does nothing until
		/// DisableEvents has run.
		/// </summary>
		private void enableEvents( bool withRecompute ) {
			if( _eventsEnabled )
				return;
			_eventsEnabled = true;

			if( withRecompute )
				recompute( true );

			_worksheet.NonVolatileCells.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( cellsCollectionChanged );

			_worksheet.Columns.LayoutChanged += new EventHandler( layoutChanged );
			_worksheet.Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( columnsCollectionChanged );
			_worksheet.Rows.LayoutChanged += new EventHandler( layoutChanged );
			_worksheet.Rows.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( rowsCollectionChanged );
		}
		/// <summary>
		/// Removing a newly built delegate still detaches the handler, because delegate removal
		/// matches on target and method rather than on the delegate instance.
		/// </summary>
		internal void DisableEvents() {
			if( !_eventsEnabled )
				return;
			_eventsEnabled = false;

			_worksheet.NonVolatileCells.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler( cellsCollectionChanged );

			_worksheet.Columns.LayoutChanged -= new EventHandler( layoutChanged );
			_worksheet.Columns.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler( columnsCollectionChanged );
			_worksheet.Rows.LayoutChanged -= new EventHandler( layoutChanged );
			_worksheet.Rows.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler( rowsCollectionChanged );
		}

		public Worksheet Worksheet {
			get {
				return _worksheet;
			}
		}

		/// <summary>
		/// Size changes keep the held collections, so recompute only trims or extends them at their
		/// ends.
		/// </summary>
		private void layoutChanged( object sender, EventArgs e ) {
			recompute( true );
		}
		/// <summary>
		/// Inserting or removing columns shifts indices, so all three collections are emptied and
		/// recompute takes its rebuild branch, because the counts are now zero.
		/// </summary>
		private void columnsCollectionChanged( object sender, EventArgs e ) {
			clear();
			recompute( true );
		}
		private void clear() {
			Columns.Clear();
			Cells.Clear();
			Rows.Clear();
		}
		private void rowsCollectionChanged( object sender, EventArgs e ) {
			clear();
			recompute( true );
		}

		/// <summary>
		/// Adds each column's ActualWidth from Left until the sum reaches Width, so the last column
		/// counted may be only partly visible. For example, with Left 0, columns 64 wide and Width
		/// 150, the sums are 64, 128 and 192, giving columns 0 to 2 and a span of 3. Rows are
		/// counted the same way against the height.
		/// </summary>
		private void recompute( bool forceRowColumns ) {
			int columnIndex = Left;
			double cumulativeWidth = Worksheet.Columns[ columnIndex ].ActualWidth;
			double visibleWidth = Width;
			// The MaxIndex cap keeps the indexer in range when the pane is wider than all
			// remaining columns.
			while( cumulativeWidth < visibleWidth && columnIndex < Column.MaxIndex ) {
				columnIndex++;
				cumulativeWidth += _worksheet.Columns[ columnIndex ].ActualWidth;
			}

			int rowIndex = Top;
			double cumulativeHeight = Worksheet.Rows[ rowIndex ].ActualHeight;
			while( cumulativeHeight < _height && rowIndex < Row.MaxIndex ) {
				rowIndex++;
				cumulativeHeight += _worksheet.Rows[ rowIndex ].ActualHeight;
			}

			// Spans include the partly shown last item; for example, Top 5 and rowIndex 9 give a
			// span of 5 and Bottom 10, one past the last counted row.
			_rowSpan = rowIndex - Top + 1;
			_columnSpan = columnIndex - Left + 1;

			// Properties derived from the spans are announced on every call, even when the
			// collections end up unchanged.
			NotifyPropertyChanged( "Right" );
			NotifyPropertyChanged( "MaxRow" );
			NotifyPropertyChanged( "MaxColumn" );
			NotifyPropertyChanged( "ViewportHeight" );
			NotifyPropertyChanged( "ViewportWidth" );

			// When the counts match and the call is not forced, the collections are kept; the Top
			// and Left setters force the sync because a scroll can keep the counts the same while
			// shifting the indices.
			if( _rowSpan == Rows.Count && _columnSpan == Columns.Count && !forceRowColumns )
				return;

			bool recomputeCells = false;

			// If nothing is held, or the held rows don't overlap the new span, the list is rebuilt
			// from Top to rowIndex; otherwise it is adjusted at each end.
			if( Rows.Count == 0 || Rows[ 0 ].Index >= Bottom || Rows[ Rows.Count - 1 ].Index <= Top ) {
				recomputeCells = true;
				Rows.Clear();
				for( int i = Top; i <= rowIndex; i++ )
					Rows.Add( Worksheet.Rows[ i ] );
			} else {
				int currentFirst = Rows[ 0 ].Index;
				// The cases rely on CompareTo giving exactly -1 or +1. If Top is above the first
				// held row, the missing rows are inserted at the front in reverse so they end up
				// in order. If Top is below it, the front loses Top - currentFirst rows; for
				// example, currentFirst 3 and Top 5 removes two.
				switch( Top.CompareTo( currentFirst ) ) {
				case -1:
					for( int row = currentFirst - 1; row >= Top; row-- )
						Rows.Insert( 0, Worksheet.Rows[ row ] );
					recomputeCells = true;
					break;
				case +1:
					for( int row = Top; row > currentFirst; row-- )
						Rows.RemoveAt( 0 );
					recomputeCells = true;
					break;
				default:
					break;
				}

				int currentLast = Rows[ Rows.Count - 1 ].Index;
				// Both branches leave the last held row at index Bottom; for example, currentLast
				// 12 and Bottom 10 removes two rows from the end.
				switch( Bottom.CompareTo( currentLast ) ) {
				case -1:
					for( int row = Bottom; row < currentLast; row++ )
						Rows.RemoveAt( Rows.Count - 1 );
					recomputeCells = true;
					break;
				case +1:
					for( int row = currentLast + 1; row <= Bottom; row++ )
						Rows.Add( _worksheet.Rows[ row ] );
					recomputeCells = true;
					break;
				default:
					break;
				}
			}

			// Columns are adjusted the same way as rows, except that columns added past
			// currentLast are skipped when the worksheet reports their index as invalid.
			if( Columns.Count == 0 || _columns[ 0 ].Index >= Right || Columns[ Columns.Count - 1 ].Index <= Left ) {
				recomputeCells = true;
				Columns.Clear();
				for( int i = Left; i <= columnIndex; i++ )
					Columns.Add( Worksheet.Columns[ i ] );
			} else {
				int currentFirst = Columns[ 0 ].Index;
				switch( Left.CompareTo( currentFirst ) ) {
				case -1:
					for( int column = currentFirst - 1; column >= Left; column-- )
						Columns.Insert( 0, Worksheet.Columns[ column ] );
					recomputeCells = true;
					break;
				case +1:
					for( int column = Left; column > currentFirst; column-- )
						Columns.RemoveAt( 0 );
					recomputeCells = true;
					break;
				default:
					break;
				}

				int currentLast = Columns[ Columns.Count - 1 ].Index;
				switch( Right.CompareTo( currentLast ) ) {
				case -1:
					for( int column = Right; column < currentLast; column++ )
						Columns.RemoveAt( Columns.Count - 1 );
					recomputeCells = true;
					break;
				case +1:
					for( int column = currentLast + 1; column <= Right; column++ )
						if( _worksheet.Columns.ValidIndex( column ) )
							Columns.Add( _worksheet.Columns[ column ] );
					recomputeCells = true;
					break;
				default:
					break;
				}
			}

			// Cells are resynced only when an end of the row or column list moved or a list was
			// rebuilt.
			if( recomputeCells )
				computeCells( columnIndex, rowIndex );
		}
		/// <summary>
		/// Keeps the held cells that still lie inside the pane and deletes the rest, then adds each
		/// cell the range yields from the corner to the given last indices that wasn't already
		/// held. The dictionary is used as a set for fast lookups.
		/// </summary>
		private void computeCells( int columnIndex, int rowIndex ) {
			//
			// Remove cells not contained
			//
			var cachedCells = new Dictionary<Cell, Cell>();
			var indicesToRemove = new List<int>();
			int index = 0;
			foreach( var c in Cells ) {
				if( Contains( c ) )
					cachedCells.Add( c, c );
				else
					indicesToRemove.Add( index );
				index++;
			}
			// Removing from the highest index down keeps the indices still to be removed pointing
			// at the same items.
			indicesToRemove.Sort();
			indicesToRemove.Reverse();
			foreach( int i in indicesToRemove )
				Cells.RemoveAt( i );

			//
			// Add cells that are contained that are not already there
			//
			var range = new MultiCellsRange( Worksheet[ Top, Left ], Worksheet[ rowIndex, columnIndex ] );
			foreach( var c in range.GetNonEmptyCells() ) {
				if( !cachedCells.ContainsKey( c ) )
					Cells.Add( c );
			}
		}
		/// <summary>
		/// Mirrors worksheet cell additions and removals that fall inside the pane's bounds;
		/// Replace and Move are rejected with an exception.
		/// </summary>
		private void cellsCollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e ) {
			switch( e.Action ) {
			case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
				foreach( Cell c in e.NewItems )
					if( Contains( c ) )
						Cells.Add( c );
				break;
			case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
				foreach( Cell c in e.OldItems )
					if( Contains( c ) )
						Cells.Remove( c );
				break;
			case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
				// Right - 1 and Bottom - 1 equal the last column and row that recompute counted,
				// so the rebuild covers the same range as computeCells does inside recompute.
				recompute( true );
				Cells.Clear();
				computeCells( Right - 1, Bottom - 1 );
				break;
			case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
				throw new NotSupportedException();
			case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
				throw new NotSupportedException();
			default:
				break;
			}
		}

		public ObservableCollection<Cell> Cells {
			get {
				return _cells;
			}
		}
		public ObservableCollection<Column> Columns {
			get {
				return _columns;
			}
		}
		public ObservableCollection<Row> Rows {
			get {
				return _rows;
			}
		}

		/// <summary>
		/// The bounds include Right and Bottom, so a cell in the column or row just past the last
		/// counted one still matches, unlike in Contains2.
		/// </summary>
		public bool Contains( Cell c ) {
			return contains( c.Address );
		}

		private bool contains( CellAddress c ) {
			if( c.Row < Top )
				return false;
			if( c.Column < Left )
				return false;
			if( c.Row > Bottom )
				return false;
			if( c.Column > Right )
				return false;
			return true;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// For Top and Left, also copies the new value to the panes that share this pane's row or
		/// column band.
		/// </summary>
		internal void NotifyPropertyChanged( string propertyName ) {
			if( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );

			switch( propertyName ) {
			case "Top":
			case "Left":
				notifyOthers( propertyName );
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// 0 for top panes and 1 for bottom ones; ColumnIndex does the same for left and right.
		/// Panes with equal values scroll together on that axis.
		/// </summary>
		private int RowIndex {
			get {
				switch( PaneType ) {
				case PaneType.TopRight:
				case PaneType.TopLeft:
					return 0;
				case PaneType.BottomRight:
				case PaneType.BottomLeft:
					return 1;
				default:
					throw new NotSupportedException();
				}
			}
		}
		private int ColumnIndex {
			get {
				switch( PaneType ) {
				case PaneType.BottomLeft:
				case PaneType.TopLeft:
					return 0;
				case PaneType.BottomRight:
				case PaneType.TopRight:
					return 1;
				default:
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// The flag makes a nested call on this pane return at once. A pane that receives the value
		/// and pushes it back reaches this pane's setter with an equal value, which also returns
		/// early.
		/// </summary>
		private void notifyOthers( string propertyName ) {
			if( _inChange )
				return;
			_inChange = true;
			var otherPanes = Worksheet.GetPanes().Where( p => p != this );
			foreach( WorksheetPane pane in otherPanes ) {
				if( pane == this )
					continue;

				if( propertyName == "Top" && pane.RowIndex == this.RowIndex )
					pane.Top = this.Top;
				if( propertyName == "Left" && pane.ColumnIndex == this.ColumnIndex )
					pane.Left = this.Left;
			}
			_inChange = false;
		}

		/// <summary>
		/// A new corner forces recompute so that the lists shift even when their counts stay the
		/// same, and the notification then moves the linked panes.
		/// </summary>
		public int Left {
			get {
				return _topLeft.Column;
			}
			set {
				if( Left == value )
					return;
				_topLeft = new CellAddress( _topLeft.Row, value );
				recompute( true );
				NotifyPropertyChanged( "Left" );
			}
		}
		public int Top {
			get {
				return _topLeft.Row;
			}
			set {
				if( Top == value )
					return;
				_topLeft = new CellAddress( value, _topLeft.Column );
				recompute( true );
				NotifyPropertyChanged( "Top" );
			}
		}

		/// <summary>
		/// One past the last counted column; for example, Left 2 with a span of 3 gives Right 5,
		/// while the counted columns are 2 to 4.
		/// </summary>
		public int Right {
			get {
				return _topLeft.Column + _columnSpan;
			}
		}
		public int Bottom {
			get {
				return _topLeft.Row + _rowSpan;
			}
		}

		/// <summary>
		/// Passes false so that the collections are left alone when the new counts match those
		/// held.
		/// </summary>
		public double Width {
			get {
				return _width;
			}
			set {
				if( _width == value )
					return;
				_width = value;
				recompute( false );
				NotifyPropertyChanged( "Width" );
			}
		}
		public double Height {
			get {
				return _height;
			}
			set {
				if( _height == value )
					return;
				_height = value;
				recompute( false );
				NotifyPropertyChanged( "Height" );
			}
		}

		/// <summary>
		/// First scrolls back, no further than the frozen minimum, when the address lies above or
		/// left of the corner. It then advances the corner one column at a time until the distance
		/// from the corner's offset to the target's far edge fits in Width, and does the same for
		/// rows. For example, with columns 100 wide, Left 0, target column 5 and Width 250, the far
		/// edge is 600, and stepping stops at Left 4, where 600 - 400 = 200 fits. Axes locked at
		/// zero don't move.
		/// </summary>
		internal void EnsureVisible( CellAddress a ) {
			if( a.Column < Left && !isLockedAtZero( Direction.Column ) )
				Left = Math.Max( a.Column, getMinimumValue( Direction.Column ) );
			if( a.Row < Top && !isLockedAtZero( Direction.Row ) )
				Top = Math.Max( a.Row, getMinimumValue( Direction.Row ) );

			double pointMaxLeft = Worksheet.Columns[ a.Column + 1 ].Offset;
			double pointMaxTop = _worksheet.Rows[ a.Row + 1 ].Offset;
			double currentWidth = _worksheet.Columns[ Left ].Offset;
			double currentHeight = _worksheet.Rows[ Top ].Offset;

			int index = Left;
			while( ( pointMaxLeft - currentWidth ) > Width ) {
				currentWidth += _worksheet.Columns[ index ].ActualWidth;
				index++;
			}
			if( !isLockedAtZero( Direction.Column ) )
				Left = Math.Max( index, getMinimumValue( Direction.Column ) );

			index = Top;
			while( ( pointMaxTop - currentHeight ) > Height ) {
				currentHeight += _worksheet.Rows[ index ].ActualHeight;
				index++;
			}
			if( !isLockedAtZero( Direction.Row ) )
				Top = Math.Max( index, getMinimumValue( Direction.Row ) );
		}
		internal int MinScrollRow {
			get {
				return getMinimumValue( Direction.Row );
			}
		}
		internal int MinScrollColumn {
			get {
				return getMinimumValue( Direction.Column );
			}
		}

		/// <summary>
		/// When the split pane is in a non-zero state, a bottom pane can't scroll above RowCount
		/// and a right pane can't scroll left of ColumnCount; otherwise the minimum is 0. RowCount
		/// or ColumnCount must then have a value, or .Value throws.
		/// </summary>
		private int getMinimumValue( Direction direction ) {
			Pane p = Worksheet.View.Pane;
			if( p == null )
				return 0;
			if( p.State == 0 )
				return 0;

			switch( direction ) {
			case Direction.Row:
				if( RowIndex == 1 )
					return _worksheet.View.Pane.RowCount.Value;
				else
					return 0;
			case Direction.Column:
				if( ColumnIndex == 1 )
					return _worksheet.View.Pane.ColumnCount.Value;
				else
					return 0;
			default:
				throw new NotSupportedException();
			}
		}
		/// <summary>
		/// Top panes on the row axis, and left panes on the column axis, stay fixed while the split
		/// pane has a non-zero state.
		/// </summary>
		private bool isLockedAtZero( Direction direction ) {
			Pane p = Worksheet.View.Pane;
			if( p == null )
				return false;
			if( p.State == 0 )
				return false;

			switch( direction ) {
			case Direction.Row:
				return RowIndex == 0;
			case Direction.Column:
				return ColumnIndex == 0;
			default:
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Brings the top-left address into view first and then the bottom-right one, so the second
		/// call may scroll past the first when the cell is larger than the pane.
		/// </summary>
		internal void EnsureVisible( Cell a ) {
			EnsureVisible( a.Address );
			EnsureVisible( a.GetBottomRight() );
		}

		private enum Direction {
			Row,
			Column
		}
		/// <summary>
		/// Each setter already recomputes when its value changes; the last recompute(false) runs
		/// regardless.
		/// </summary>
		public void Resize( Size size ) {
			Width  = size.Width;
			Height = size.Height;
			recompute( false );
		}

		/// <summary>
		/// Counts only whole rows by dropping the partly shown last one, and never goes below 1;
		/// for example, a row span of 5 gives 4.
		/// </summary>
		public int ViewportHeight {
			get {
				int h = _rowSpan - 1;
				h = Math.Max( h, 1 );
				return h;
			}
		}
		public int ViewportWidth {
			get {
				int width = _columnSpan - 1;
				width = Math.Max( width, 1 );
				return width;
			}
		}
		/// <summary>
		/// The greater of Bottom and the worksheet's Bottom, plus one, minus the viewport height;
		/// for example, 100, 20 and 19 give 82. If that calculation throws, the result falls back
		/// to Bottom + 1.
		/// </summary>
		public int MaxRow {
			get {
				try {
					return Math.Max( Bottom, _worksheet.Bottom ) + 1 - ViewportHeight;
				} catch( Exception ) {
				}
				return Bottom + 1;
			}
		}
		public int MaxColumn {
			get {
				try {
					return Math.Max( Right, _worksheet.Right ) + 1 - ViewportWidth;
				} catch( Exception ) {
				}
				return Right + 1;
			}
		}

		/// <summary>
		/// Shifts the pane-relative point by the corner's row and column offsets, clamps negative
		/// results to 0, and looks up the index at each offset.
		/// </summary>
		public CellAddress GetCellAddressAt( Point pt ) {
			int row = Worksheet.Rows.GetIndexForOffset( Math.Max( pt.Y + Worksheet.Rows[ Top ].Offset, 0 ) );
			return new CellAddress( row, Worksheet.Columns.GetIndexForOffset( Math.Max( pt.X + Worksheet.Columns[ Left ].Offset, 0 ) ) );
		}

		/// <summary>
		/// Rounds to the nearest grid line: a point past the middle of its column moves to the next
		/// column. For example, with edges at 0 and 100, X 70 gives 70 &gt; 30 and so column + 1. A
		/// point exactly in the middle stays in its column, and rows work the same way.
		/// </summary>
		internal CellAddress GetCellClosestAddressAt( Point pt ) {
			CellAddress pointerAddress = GetCellAddressAt( pt );
			// Adjust column
			double columnLeftEdge = Worksheet.Columns.GetOffset( pointerAddress.Column ) - Worksheet.Columns.GetOffset( Left );
			double columnRightEdge = Worksheet.Columns.GetOffset( pointerAddress.Column + 1 ) - Worksheet.Columns.GetOffset( Left );
			if( ( pt.X - columnLeftEdge ) > ( columnRightEdge - pt.X ) )
				pointerAddress = new CellAddress( pointerAddress.Row, pointerAddress.Column + 1 );
			// Adjust row
			double rowTopEdge = Worksheet.Rows.GetOffset( pointerAddress.Row ) - Worksheet.Rows.GetOffset( Top );
			double rowBottomEdge = Worksheet.Rows.GetOffset( pointerAddress.Row + 1 ) - Worksheet.Rows.GetOffset( Top );
			if( ( pt.Y - rowTopEdge ) > ( rowBottomEdge - pt.Y ) )
				pointerAddress = new CellAddress( pointerAddress.Row + 1, pointerAddress.Column );
			return pointerAddress;
		}

		internal void Activate() {
			Worksheet.ActivePane = this;
		}

		/// <summary>
		/// Unlike Contains, excludes Right and Bottom so that only counted columns and rows match,
		/// and it reads the cell's Row and Column objects rather than its address.
		/// </summary>
		internal bool Contains2( Cell c ) {
			if( c.Row.Index < Top )
				return false;
			if( c.Column.Index < Left )
				return false;
			if( c.Row.Index >= Bottom )
				return false;
			if( c.Column.Index >= Right )
				return false;
			return true;
		}

		IEnumerable<Column> IWorksheetFragment.GetColumns() {
			return Columns;
		}
		IEnumerable<Row> IWorksheetFragment.GetRows() {
			return Rows;
		}
		IEnumerable<Cell> IWorksheetFragment.GetCells() {
			return Cells;
		}

		/// <summary>
		/// Right and Bottom are derived from this corner plus the spans that recompute sets.
		/// </summary>
		private CellAddress _topLeft;
		private int _columnSpan;
		private int _rowSpan;
		private double _width;
		private double _height;
		/// <summary>
		/// These collections are changed in place and never replaced, so anything holding a
		/// reference to them keeps seeing the updates.
		/// </summary>
		private readonly ObservableCollection<Cell> _cells = new ObservableCollection<Cell>();
		private readonly ObservableCollection<Column> _columns = new ObservableCollection<Column>();
		private readonly ObservableCollection<Row> _rows = new ObservableCollection<Row>();
		private bool _inChange;
		private readonly Worksheet _worksheet;
		/// <summary>
		/// Set while handlers are attached; both enableEvents and DisableEvents check it first.
		/// </summary>
		private bool _eventsEnabled;
	}
}
