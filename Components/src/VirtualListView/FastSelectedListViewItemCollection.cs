using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Components.VirtualListView
{
	/// <summary>
	/// Mirror of the owner's selected items; public Add, Remove and Clear change the owner's
	/// selection, while InternalAdd and InternalClear only change this mirror.
	/// </summary>
	public class FastSelectedListViewItemCollection : IList<ListViewItem>
	{
		protected readonly List<ListViewItem> _items;
		protected readonly VirtualListViewControl _owner;

		public FastSelectedListViewItemCollection(VirtualListViewControl owner)
		{
			_items = new List<ListViewItem>();
			_owner = owner;
		}

		#region IList<ListViewItem> members

		/// <returns>An enumerator that enumerates the selected items</returns>
		public IEnumerator<ListViewItem> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Does not touch the mirror; the item appears in it only once InternalAdd is called for
		/// it.
		/// </summary>
		public void Add(ListViewItem item)
		{
			// Have the owner list view select the item 
			var index = _owner.Items.IndexOf(item);
			if (index < 0)
				throw new ArgumentException("Item is not part of the list");
			_owner.SelectedIndices.Add(index);
		}

		/// <summary>
		/// Updates only the local list without touching the owner's selection, so calling it never
		/// changes what the owner has selected.
		/// </summary>
		internal void InternalAdd(ListViewItem item)
		{
			_items.Add(item);
		}

		/// <summary>
		/// Empties the mirror at once, then clears the owner's selection.
		/// </summary>
		public void Clear()
		{
			_items.Clear();
			_owner.SelectedIndices.Clear();
		}

		internal void InternalClear()
		{
			_items.Clear();
		}

		public bool Contains(ListViewItem item)
		{
			return _items.Contains(item);
		}

		public void CopyTo(ListViewItem[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		/// <exception cref="ArgumentException">If item is not contained in the collection and it's not an item of the owner</exception>
		public bool Remove(ListViewItem item)
		{
			// Get the index in the owner list view area. If it's not part of that collection we cannot remove it.
			var index = _owner.Items.IndexOf(item);
			if (index < 0)
				throw new ArgumentException("Item is not part of the list");
			// Check if selected, if not, throw exception
			if (!_owner.SelectedIndices.Contains(index))
				throw new ArgumentException("Item is not selected");

			_owner.SelectedIndices.Remove(index);
			return true;
		}

		/// <summary>
		/// Gets the number of selected items
		/// </summary>
		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the position of an item in the selected items collection
		/// </summary>
		/// <param name="item">The item to find</param>
		/// <returns>The position of the item, or -1 if it's not found</returns>
		public int IndexOf(ListViewItem item)
		{
			return _items.IndexOf(item);
		}

		/// <summary>
		/// Selection order follows the owner, so positional insert and removal are not supported.
		/// </summary>
		public void Insert(int index, ListViewItem item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The setter replaces the mirror entry only and leaves the owner's selection unchanged.
		/// </summary>
		public ListViewItem this[int index]
		{
			get { return _items[index]; }
			set { _items[index] = value; }
		}
		#endregion
	}
}
