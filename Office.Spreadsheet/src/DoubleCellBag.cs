/*
 * Keeps a worksheet's cells in two stores. Non-volatile cells go to a NonVolatileCellBag. Volatile
 * cells go to an address-keyed dictionary of weak references, so a volatile cell can be collected
 * once nothing else holds it. The indexer checks the non-volatile store first, then the volatile
 * one, and otherwise creates and registers a new volatile cell. Every access to the volatile
 * dictionary happens under _volatileCellLock. Because the dictionary and the lock object are
 * reference types, copies of this struct share them.
 */
using System;
using System.Collections.Generic;

namespace Office.Spreadsheet {
	/// <summary>
	///  A cell bag that stores a table of volatile cells as well as 
	/// a table of non-volatile cells.
	/// </summary>
	internal struct DoubleCellBag {
		private readonly Worksheet _worksheet;
		private readonly NonVolatileCellBag _nonVolatileCellBag;
		/// <summary>
		/// A weak reference does not keep its cell alive, so an entry can outlive its cell; readers
		/// must check IsAlive or Target before using it.
		/// </summary>
		private readonly Dictionary<CellAddress, WeakReference> _volatileCells;
		/// <summary>
		/// Exposed through VolatileCellLock so outside code can hold the same lock; Dictionary is
		/// not safe for concurrent use.
		/// </summary>
		private readonly object _volatileCellLock;

		public DoubleCellBag(Worksheet worksheet) {
			_nonVolatileCellBag = new NonVolatileCellBag(worksheet);
			// CellAddressComparer decides which addresses count as the same key.
			_volatileCells = new Dictionary<CellAddress, WeakReference>(new CellAddressComparer());
			_volatileCellLock = new object();
			_worksheet = worksheet;
		}

		public NonVolatileCellBag NonVolatileCells {
			get { return _nonVolatileCellBag; }
		}

		private Dictionary<CellAddress, WeakReference> VolatileCells {
			get { return _volatileCells; }
		}

		public object VolatileCellLock {
			get { return _volatileCellLock; }
		}

		public void AddNonVolatileCell(Cell cell) {
			NonVolatileCells.Add(cell);
		}

		/// <summary>
		/// Matches are copied into a list first because removing from a Dictionary while
		/// enumerating its Keys throws InvalidOperationException; RemoveVolatileCell re-takes the
		/// same lock, which Monitor allows on the same thread.
		/// </summary>
		public void RemoveVolatileCells(Predicate<CellAddress> predicate) {
			List<Cell> list;
			
			lock (_volatileCellLock) {
				list = new List<Cell>(GetVolatileCells(predicate));

				foreach (Cell c in list) {
					RemoveVolatileCell(c);
				}
			}
		}

		/// <summary>
		/// This is a lazy iterator, so the caller must hold the lock and must not change the
		/// dictionary until enumeration ends; dead entries are skipped but left in place.
		/// </summary>
		private IEnumerable<Cell> GetVolatileCells(Predicate<CellAddress> predicate) {
			foreach(CellAddress address in VolatileCells.Keys) {
				if (!predicate(address)) {
					continue;
				}

				WeakReference w = VolatileCells[address];
				Cell cell = w.Target as Cell;

				if (cell == null) {
					continue;
				}

				yield return cell;
			}
		}

		/// <summary>
		/// Wraps one removal in a BeginEdit/EndEdit pair, unlike RemoveNonVolatileCellWithEvents;
		/// if Remove throws, EndEdit is not reached.
		/// </summary>
		public void RemoveNonVolatileCellNoEvents(Cell cell) {
			NonVolatileCells.BeginEdit();
			NonVolatileCells.Remove(cell);
			NonVolatileCells.EndEdit();
		}

		/// <summary>
		/// Must be paired with EndEdit.
		/// </summary>
		internal void BeginEdit() {
			NonVolatileCells.BeginEdit();
		}

		internal void EndEdit() {
			NonVolatileCells.EndEdit();
		}

		public void RemoveNonVolatileCellWithEvents(Cell cell) {
			NonVolatileCells.Remove(cell);
		}

		/// <summary>
		/// Removes the entry only when its weak reference is dead. Since the caller still holds c,
		/// an entry that points to c stays alive, so this drops only an entry for some other,
		/// already collected cell at that address.
		/// </summary>
		internal void RemoveDeadVolatileCell(Cell c) {
			lock (VolatileCellLock) {
				WeakReference weakCell;
				if (!VolatileCells.TryGetValue(c.Address, out weakCell)) {
					return;
				}

				if (!weakCell.IsAlive) {
					VolatileCells.Remove(c.Address);
				}
			}
		}
		
		/// <summary>
		/// Removes by address, so whatever cell is registered there is dropped, even if it is not
		/// c; a missing key is a no-op.
		/// </summary>
		internal void RemoveVolatileCell(Cell c) {
			lock (VolatileCellLock) {
				VolatileCells.Remove(c.Address);
			}
		}

		/// <summary>
		/// The old entry is removed first because addVolatileCell uses Dictionary.Add, which throws
		/// on a duplicate address.
		/// </summary>
		public void ForceVolatileCell(Cell cell) {
			lock (_volatileCellLock) {
				if (VolatileCells.ContainsKey(cell.Address)) {
					VolatileCells.Remove(cell.Address);
				}

				addVolatileCell(cell);
			}
		}

		public Cell this[CellAddress address] {
			get {
				Cell result = NonVolatileCells.GetItemIfAny(address);

				if (result != null) {
					return result;
				}

				lock (VolatileCellLock) {
					WeakReference weakCell;
					if (VolatileCells.TryGetValue(address, out weakCell)) {
						if (weakCell.IsAlive) {
							return (Cell) weakCell.Target;
						} else {
							// A dead entry is cleared here so the Add below does not throw on the
							// existing key.
							VolatileCells.Remove(address);
						}
					}

					// The new cell is only weakly held by the dictionary; the reference returned
					// to the caller is what keeps it alive.
					result = Cell.CreateVolatileCell(
						_worksheet.Rows[address.Row],
						_worksheet.Columns[address.Column]);

					addVolatileCell(result);
					return result;
				}
			}
		}

		/// <summary>
		/// A volatile cell whose address is already registered makes Add throw ArgumentException.
		/// </summary>
		internal void AddCell(Cell cell) {
			if (cell.IsVolatile) {
				lock (VolatileCellLock) {
					addVolatileCell(cell);
				}
			} else {
				AddNonVolatileCell(cell);
			}
		}

		/// <summary>
		/// Callers must hold VolatileCellLock.
		/// </summary>
		private void addVolatileCell(Cell cell) {
			VolatileCells.Add(cell.Address, new WeakReference(cell));
		}

		/// <summary>
		/// The volatile path is the same in both removal variants; only non-volatile removal
		/// differs.
		/// </summary>
		internal void RemoveCellNoEvents(Cell cell) {
			if (cell.IsVolatile) {
				RemoveVolatileCell(cell);
			} else {
				RemoveNonVolatileCellNoEvents(cell);
			}
		}

		internal void RemoveCellWithEvents(Cell cell) {
			if (cell.IsVolatile) {
				RemoveVolatileCell(cell);
			} else {
				RemoveNonVolatileCellWithEvents(cell);
			}		
		}
	}		
}
