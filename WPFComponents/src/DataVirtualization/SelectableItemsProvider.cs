/*
 * Adds selection tracking to the items provider. Selected items are kept in an observable
 * collection that callers can read and edit, and a hash set mirrors it for fast membership checks.
 * The provider's own methods set _internalChange while they edit the collection, so its change
 * handler ignores those edits. Edits made from outside go through the handler, which brings them
 * into the hash. Every change, from either side, is reported through SelectItemFunc with the item
 * and its new state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using WPFComponents.Utils;

namespace WPFComponents.DataVirtualization
{
	public class SelectableItemsProvider<T> : BaseItemsProvider<T>, ISelectableItemsProvider where T : class
	{
		private bool _internalChange;
		private HashSet<object> _selectedItemsHash = new HashSet<object>();
		private readonly SuspendedObservableCollection<object> _selectedItems;

		#region ctor
		public SelectableItemsProvider(IList<object> items, CompareItemsHandler sortHandler, Predicate<object> filterFunc, GroupHandler groupHandler = null) 
			: base(items, sortHandler, filterFunc, groupHandler)
		{
			_selectedItems = new SuspendedObservableCollection<object>();
			_selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
		}
		#endregion //ctor

		#region properties

		/// <summary>
		/// Called with the item and true when it becomes selected, or false when it becomes
		/// deselected.
		/// </summary>
		public Action<object, bool> SelectItemFunc { get; set; }
		
		#endregion //properties
		
		#region ISelectableItemsProvider

		public IList<object> SelectedItems
		{
			get { return _selectedItems; }
		}

		/// <summary>
		/// Selects from the whole source list, not from the filtered or sorted view.
		/// </summary>
		public void SelectAll()
		{
			SelectItems(_localList);
		}

		/// <summary>
		/// With select true this replaces the selection: each old item is reported as deselected
		/// before the given items are added. With select false only the given items are removed.
		/// </summary>
		public void SelectItems(IList<object> items, bool select = true)
		{
			_internalChange = true;

			_selectedItems.BeginUpdate();
			if (select)
			{
				for (int i = 0; i < SelectedItems.Count; i++)
				{
					OnSelectedItemCallback(SelectedItems[i], false);
				}
				SelectedItems.Clear();
				_selectedItemsHash.Clear();
			}
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				if (item is GroupItem)
				{
					continue;
				}
				InternalSelectItem(item, true, select);
			}
			_selectedItems.EndUpdate();

			// The hash holds the same entries as SelectedItems; GroupItem rows are skipped in both.

			_internalChange = false;
		}

		public void ClearSelection()
		{
			_internalChange = true;
			for (int i = 0; i < SelectedItems.Count; i++)
			{
				OnSelectedItemCallback(SelectedItems[i] as T, false);
			}
			SelectedItems.Clear();
			_selectedItemsHash.Clear();
			_internalChange = false;
		}

		/// <summary>
		/// The new state is always the opposite of the current one, so the membership check in
		/// InternalSelectItem is skipped.
		/// </summary>
		public void ToggleSelection(object item)
		{
			_internalChange = true;
			var select = !SelectedItems.Contains(item);
			InternalSelectItem(item, false, select);
			_internalChange = false;
		}

		public void SelectItem(object item, bool select = true)
		{
			_internalChange = true;
			InternalSelectItem(item, true, select);
			_internalChange = false;
		}

		/// <summary>
		/// Indices refer to the source list and both ends are included, so 2..4 selects items 2, 3
		/// and 4. Nothing happens if endIndex is past the end or startIndex is negative, and start
		/// greater than end runs no iterations.
		/// </summary>
		public void SelectRange(int startIndex, int endIndex, bool select = true)
		{
			_internalChange = true;
			if (_localList.Count > endIndex && startIndex >= 0)
			{
				for (int i = startIndex; i <= endIndex; i++)
				{
					var item = _localList[i];
					if(item is GroupItem)
					{
						continue;
					}
					InternalSelectItem(item, true, select);
				}
			}
			_internalChange = false;
		}

		/// <summary>
		/// The argument order does not matter: items at 5 and 2 give the range 2..5. If either item
		/// is missing, IndexOf returns -1, so the start is -1 and the range overload does nothing.
		/// </summary>
		public void SelectRange(object startItem, object endItem, bool select = true)
		{
			var indexOfStartItem = _localList.IndexOf(startItem);
			var indexOfEndItem = _localList.IndexOf(endItem);
			var startIndex = Math.Min(indexOfEndItem, indexOfStartItem);
			var endIndex = Math.Max(indexOfEndItem, indexOfStartItem);
			SelectRange(startIndex, endIndex, select);
		}
			
		#endregion //ISelectableItemsProvider

		#region private methods
		
		private void InternalSelectItem(object item, bool checkItem, bool select = true)
		{
			// When checking, an item whose membership already matches the request is left alone,
			// which avoids duplicate entries and repeated callbacks.
			if (checkItem && _selectedItemsHash.Contains(item) == select)
			{
				return;
			}
			if (select)
			{
				SelectedItems.Add(item);
				_selectedItemsHash.Add(item);
			}
			else
			{
				SelectedItems.Remove(item);
				_selectedItemsHash.Remove(item);
			}
			OnSelectedItemCallback(item, select);
		}

		private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_internalChange)
			{
				return;
			}
			// Only Add, Remove and Reset are mirrored; other actions leave the hash unchanged.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var item in e.NewItems)
					{
						if (!_selectedItemsHash.Contains(item))
						{
							_selectedItemsHash.Add(item);
							// This path reports through OnSelectedItemCallback, which checks for null.
							OnSelectedItemCallback(item as T, true);
						}
					}
					return;
				case NotifyCollectionChangedAction.Remove:
					foreach (var item in e.OldItems)
					{
						if (_selectedItemsHash.Contains(item))
						{
							_selectedItemsHash.Remove(item);
							OnSelectedItemCallback(item as T, false);
						}
					}
					return;
				case NotifyCollectionChangedAction.Reset:
					// After a Reset the collection no longer lists what was removed, so the hash
					// is used to report each former item as deselected before it is emptied.
					foreach (var item in _selectedItemsHash)
					{
						if (_selectedItemsHash.Contains(item))
						{
							OnSelectedItemCallback(item as T, false);
						}
					}
					_selectedItemsHash.Clear();
					break;
			}
		}

		private void OnSelectedItemCallback(object item, bool select)
		{
			// Changes are tracked even when no callback is assigned; they are simply not reported.
			if (SelectItemFunc != null)
			{
				SelectItemFunc(item, select);
			}
		}
		
		#endregion //private methods
	}
}
