/*
 * Keeps a worksheet's cells in a dictionary keyed by every address each cell covers, so a spanned
 * cell is stored once per covered address and can be found from any of them. Add stores all
 * covered addresses, then raises a notification and grows the worksheet's recorded extents. Remove
 * deletes the covered addresses and can invalidate the worksheet's bottom-right. BeginEdit and
 * EndEdit set a flag that silences the notifications from Add and Remove.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections;

	namespace Office.Spreadsheet
	{
    class NonVolatileCellBag : IEnumerable<Cell>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// One entry per covered address, so Count counts addresses, not distinct cells.
        /// </summary>
        readonly Dictionary<CellAddress, Cell> _table = new Dictionary<CellAddress, Cell>(new CellAddressComparer());
        private readonly Worksheet _worksheet;
        public NonVolatileCellBag( Worksheet ws )
        {
            _worksheet = ws;
        }

        public Worksheet Worksheet
        {
            get { return _worksheet; }
        }

        /// <summary>
        /// Unspanned cells are yielded in table order; spanned cells are held back and deduplicated
        /// by their own Address, so a 2x2 cell stored under four keys is yielded once, after all
        /// unspanned cells.
        /// </summary>
        public IEnumerator<Cell> GetEnumerator()
        {
            Dictionary<CellAddress, Cell> cellWithSpanTable = new Dictionary<CellAddress, Cell>(new CellAddressComparer());
            foreach (Cell cell in _table.Values)
            {
                if (!cell.HasSpan)
                {
                    yield return cell;
                }
                else
                {
                    if (!cellWithSpanTable.ContainsKey(cell.Address))
                    {
                        cellWithSpanTable.Add(cell.Address, cell);
                    }
                }
            }
            foreach (Cell cell in cellWithSpanTable.Values)
            {
                yield return cell;
            }
        }


        /// <summary>
        /// Dictionary.Add throws if a covered address is already taken; addresses stored before
        /// that one stay stored and no notification is raised.
        /// </summary>
        public void Add(Cell cell)
        {
            CellAddress caddress = cell.AddressUnsafe;
            RangeAddress range = new RangeAddress(caddress, cell.GetBottomRight());
            foreach (CellAddress address in range.GetCellAddresses())
            {
                internalAddCell(address,  cell);
            }
            onCellAdded(cell);
        }

        /// <summary>
        /// Unlike Add, this raises an Add event once per covered address, ignores the edit flag and
        /// leaves the worksheet extents alone, so a 2x3 cell raises six events.
        /// </summary>
        public void AddNoRow(Cell cell)
        {
            if( cell.ColumnSpan == 1 && cell.RowSpan == 1 )
            {
                internalAddCellNoRow( cell.Address,  cell );
            }
            else
            {
                CellAddress caddress = cell.AddressUnsafe;
                RangeAddress range = new RangeAddress( caddress, cell.GetBottomRight() );
                foreach( CellAddress address in range.GetCellAddresses() )
                {
                    internalAddCellNoRow( address, cell );
                }
            }
        }

        public void Remove(Cell cell)
        {
			CellAddress address = cell.Address;
			RangeAddress range = cell.GetRangeAddress();
			foreach (CellAddress currentAddress in range.GetCellAddresses())
			{
				if (_table.ContainsKey(currentAddress))
				{
					_table.Remove(currentAddress);
				}
			}
            // A Remove event is followed by a Reset, so listeners get both.
            if (!inEdit && CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, cell, 0));
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

			// Only the cell's own address is compared, so a spanned cell whose lower cells reach
			// the bottom-right does not trigger this.
			if ( Worksheet.BottomRight.Equals( address ) )
			{
				Worksheet.InvalidateBottomRight();
			}
        }

		private void onCellAdded(Cell cell)
		{
            if (inEdit)
            {
                return;
            }
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, cell));
			}

			// Grows each coordinate separately: with BottomRight at row 5, column 3 and a cell at
			// row 2, column 7, the new BottomRight is row 5, column 7. The cell's top-left address
			// is used, not the end of its span.
			if (Worksheet.BottomRight != null)
			{
				if (cell.Address.Column > Worksheet.BottomRight.Column ||
					cell.Address.Row > Worksheet.BottomRight.Row)
				{
					Worksheet.BottomRight = new CellAddress(Math.Max(Worksheet.BottomRight.Row, cell.Address.Row),
										  Math.Max(Worksheet.BottomRight.Column, cell.Address.Column));
                    Worksheet.ChangeBottomRight();
				}
			}
			// Right and Bottom use the column and row indices and are kept apart from BottomRight.
			if (cell.Column.Index > _worksheet.Right)
			{
				Worksheet.Right = Math.Max(Worksheet.Right, cell.Column.Index);
			}
			if (cell.Row.Index > _worksheet.Bottom)
			{
				Worksheet.Bottom = Math.Max(Worksheet.Bottom, cell.Row.Index);
			}

            _worksheet.OnCellAdded(cell);
		}

        private void internalAddCellNoRow(CellAddress address, Cell c)
        {
            _table.Add(address, c);
            if( CollectionChanged != null )
            {
                CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add, c ) );
            }
        }

        private void internalAddCell(CellAddress address, Cell c)
        {
            _table.Add(address, c);
        }

		/// <summary>
		/// Returns null when no cell covers the address; a spanned cell is returned for any address
		/// inside its span.
		/// </summary>
		internal Cell GetItemIfAny(CellAddress a)
		{
			Cell c;
			if (!_table.TryGetValue(a, out c))
			{
				return null;
			}
			return c;
		}



		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}



		#region INotifyCollectionChanged Members

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    internal int Count
    {
        get
        {
            return _table.Count;
        }
    }

     /// <summary>
     /// Not a counter: a single EndEdit clears it however many BeginEdit calls came before.
     /// </summary>
     bool inEdit;
    internal void BeginEdit()
    {
        inEdit = true;
    }
    internal void EndEdit()
    {
        inEdit = false;
    }

    /// <summary>
    /// Reference comparison, so this is true only when this exact instance is stored at its own
    /// address.
    /// </summary>
    internal bool Contains(Cell cell)
    {
        return GetItemIfAny(cell.Address) == cell;
    }
}

}
