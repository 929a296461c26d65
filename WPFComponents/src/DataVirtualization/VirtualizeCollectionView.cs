/*
 * Presents rows from an items provider as a WPF ICollectionView, with a VirtualizingCollection as
 * the row source. Sorting, grouping and filtering are passed on to the provider instead of being
 * done here. All current-item moves go through one private routine, which skips GroupItem rows and
 * raises the changing/changed events and property notifications. Edits to SortDescriptions and
 * GroupDescriptions are de-duplicated and then pushed to the provider. The provider's NeedsRefresh
 * event resets the collection and restores the current item. The IList members that would modify
 * the list throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace WPFComponents.DataVirtualization
{
	public class VirtualizeCollectionView : ICollectionView, INotifyPropertyChanged, IList
	{
		private readonly IItemsProvider _itemsProvider;
		/// <summary>
		/// Number of DeferRefresh helpers not yet disposed; when EndDefer brings it back to zero,
		/// Refresh runs.
		/// </summary>
		private int _defferCount = 0;
		private object _currentItem = null;
		private int _currentPosition;
		private ObservableCollection<GroupItemDescription> _groups;
		/// <summary>
		/// Any row whose runtime type is assignable to this type is treated as a group header and
		/// is never made current.
		/// </summary>
		private Type groupItemType = typeof(GroupItem);

		/// <summary>
		/// If the collection is empty, no move is made, so CurrentPosition stays 0 and neither the
		/// before-first nor the after-last flag is set.
		/// </summary>
		public VirtualizeCollectionView(IItemsProvider itemsProvider, int pageSize = 1000)
		{
			this._itemsProvider = itemsProvider;

			this.Collection = new VirtualizingCollection(itemsProvider);
			if (this.Collection.Count > 0)
			{
				this.MoveCurrentToFirst();
			}

			_itemsProvider.NeedsRefresh += ItemsProvider_NeedRefresh;

			GroupDescriptions = new ObservableCollection<GroupDescription>();
			GroupDescriptions.CollectionChanged += WraperGroupDescriptions_CollectionChanged;
			_groups = new ObservableCollection<GroupItemDescription>();

			SortDescriptions = new SortDescriptionCollection();
			((INotifyCollectionChanged)SortDescriptions).CollectionChanged +=
				SortDescriptions_CollectionChanged;
		}

		public bool CanFilter
		{
			get { return _itemsProvider.CanFilter; }
		}

		public bool CanGroup
		{
			get { return _itemsProvider.CanGroup ; }
		}

		public bool CanSort
		{
			get { return _itemsProvider.CanSort; }
		}

		public bool Contains(object item)
		{
			return this.Collection.Contains(item);
		}

		public CultureInfo Culture { get; set; }

		public event EventHandler CurrentChanged;

		public event CurrentChangingEventHandler CurrentChanging;

		public object CurrentItem
		{
			get { return _currentItem; }
			// Compared by reference; CurrentChanging is raised before the field changes, and
			// PropertyChanged then CurrentChanged after it.
			private set
			{
				if (this._currentItem != value)
				{
					RiseCurrentChanging();
					this._currentItem = value;
					OnPropertyChanged("CurrentItem");
					RiseCurrentChanged();
				}
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private void RiseCurrentChanged()
		{
			if (this.CurrentChanged != null)
				this.CurrentChanged(this, new EventArgs());
		}

		/// <summary>
		/// The args are created non-cancelable, so handlers cannot veto a move.
		/// </summary>
		private void RiseCurrentChanging()
		{
			if (this.CurrentChanging != null)
				this.CurrentChanging(this, new CurrentChangingEventArgs(false));
		}


		public int CurrentPosition
		{
			get { return this._currentPosition; }
			// Only updates the field and notifies; CurrentItem is not re-read. MoveCurrentToNext
			// and MoveCurrentToPrevious step this value before they move.
			set
			{
				if (this._currentPosition != value)
				{
					this._currentPosition = value;
					OnPropertyChanged("CurrentPosition");
				}
			}
		}

		/// <summary>
		/// Each call must be matched by disposing the returned helper; Refresh runs only when the
		/// outermost one is disposed.
		/// </summary>
		public IDisposable DeferRefresh()
		{
			_defferCount++;
			return new DeferHelper(this);
		}

		/// <summary>
		/// Reads as null, and assigning throws; filtering goes through RefreshFilter to the
		/// provider.
		/// </summary>
		public Predicate<object> Filter
		{
			get { return null; }
			set
			{
                throw new Exception("This filter cannot be set , the filter is done through itemsProvider");
			}
		}

		public ObservableCollection<GroupDescription> GroupDescriptions { get; private set; }

		/// <summary>
		/// Returns a new empty collection on every read; group rows appear inline in Collection as
		/// GroupItem rows instead.
		/// </summary>
		public ReadOnlyObservableCollection<object> Groups
		{
			get { return new ReadOnlyObservableCollection<object>(new ObservableCollection<object>()); }
		}

		private bool _isCurrentAfterLast = false;
		public bool IsCurrentAfterLast
		{
			get { return _isCurrentAfterLast; }
			private set
			{
				if (this._isCurrentAfterLast != value)
				{
					this._isCurrentAfterLast = value;
					OnPropertyChanged("IsCurrentAfterLast");
				}
			}
		}

		private bool _isCurrentBeforeFirst = false;
		public bool IsCurrentBeforeFirst
		{
			get { return _isCurrentBeforeFirst; }
			private set
			{
				if (this._isCurrentBeforeFirst != value)
				{
					this._isCurrentBeforeFirst = value;
					OnPropertyChanged("IsCurrentBeforeFirst");
				}
			}
		}

		public bool IsEmpty
		{
			get { return this.Collection.Count == 0; }
		}

		/// <summary>
		/// A null item maps to -1, which makes the view before-first.
		/// </summary>
		public bool MoveCurrentTo(object item)
		{
			int index;

			if (item != null)
			{
				index = this.Collection.IndexOf(item);
			}
			else
			{
				index = -1;
			}

			return MoveCurrentToPosition(index);

		}

		public bool MoveCurrentToFirst()
		{
			return MoveCurrentToPosition(0);
		}

		/// <summary>
		/// On an empty collection this asks for -1, which is before-first. If the last row is a
		/// GroupItem, the forward skip reaches Count and the view becomes after-last.
		/// </summary>
		public bool MoveCurrentToLast()
		{
			return MoveCurrentToPosition(this.Collection.Count - 1);
		}

		/// <summary>
		/// Example with Count 5 and position 4: CurrentPosition becomes 5, the index is clamped to
		/// 5, the view goes after-last and false is returned. A further call raises CurrentPosition
		/// to 6 but still moves to 5.
		/// </summary>
		public bool MoveCurrentToNext()
		{
			int max = this.Collection.Count;
			this.CurrentPosition++;
			int index = Math.Min(max, this.CurrentPosition);
			return MoveCurrentToPosition(index);
		}

		public bool MoveCurrentToPosition(int position)
		{
			return this.InternalMoveCurrentToPosition(position, true);
		}

		/// <summary>
		/// Row positions are shared with the collection indexer, including any GroupItem rows.
		/// Step is the direction a GroupItem row is skipped in: 1 forward, -1 back.
		/// </summary>
		private bool InternalMoveCurrentToPosition(int position, bool withEvents, int step = 1)
		{
			// Old values are kept so that afterwards only the properties that really changed are
			// notified.
			bool oldIsCurrentBeforeFirst = this.IsCurrentBeforeFirst;
			bool oldIsCurrentAfterLast = this.IsCurrentAfterLast;
			object oldCurrentItem = this.CurrentItem;
			int oldCurrentPosition = this.CurrentPosition;

			if (withEvents) RiseCurrentChanging();

			if (position == -1)
			{
				this._isCurrentBeforeFirst = true;
				this._currentItem = null;
				this._currentPosition = -1;
			}
			else if (position >= this.Collection.Count)
			{
				// Past the end, only the flag and the item change; _currentPosition keeps its
				// previous value.
				this._isCurrentAfterLast = true;
				this._currentItem = null;
			}
			else
			{
				object item = this.Collection[position];
				// GroupItem rows are never made current. The move recurses one step further in its
				// direction until it reaches a data item, Count, or -1.
				if (this.groupItemType.IsAssignableFrom(item.GetType()))
				{
					// The result of the inner call is ignored, and with events on, each level
					// raises its own events. Example: rows [G, a, b] and MoveCurrentToFirst: row 0
					// is G, the move recurses to 1, a becomes current, and true is returned for
					// position 0.
					this.InternalMoveCurrentToPosition(position + step, withEvents, step);
				}
				else
				{
					this._currentPosition = position;
					this._currentItem = item;
					this._isCurrentBeforeFirst = false;
					this._isCurrentAfterLast = false;
				}

			}

			if (withEvents)
			{
				if (oldIsCurrentBeforeFirst != this._isCurrentBeforeFirst) OnPropertyChanged("IsCurrentBeforeFirst");
				if (oldIsCurrentAfterLast != this._isCurrentAfterLast) OnPropertyChanged("IsCurrentAfterLast");
				if (oldCurrentPosition != this._currentPosition) OnPropertyChanged("CurrentPosition");
				if (!object.ReferenceEquals(oldCurrentItem, this._currentItem)) OnPropertyChanged("CurrentItem");
				RiseCurrentChanged();
			}


			// Reports whether the requested position was in range, not whether a data item was
			// reached.
			return position >= 0 && position < this.Collection.Count;
		}

		/// <summary>
		/// Step -1 makes header rows be skipped backwards. Example: rows [G, a] with a current:
		/// position 0 is G, the move recurses to -1 and the view becomes before-first.
		/// </summary>
		public bool MoveCurrentToPrevious()
		{
			int min = -1;
			this.CurrentPosition--;
			int index = Math.Max(min, this.CurrentPosition);
			return this.InternalMoveCurrentToPosition(index, true, -1);
		}

		public void Refresh()
		{
			object oldCurrentItem = this.CurrentItem;
			bool oldIsCurrentBeforeFirst = this.IsCurrentBeforeFirst;
			bool oldIsCurrentAfterLast = this.IsCurrentAfterLast;
			object old = this.CurrentItem;
			int oldCurrentPosition = this.CurrentPosition;

			RiseCurrentChanging();
			
			// The fields are cleared directly so that the event-less moves below start clean, and
			// the notifications at the end compare against the saved values. If the old item was
			// null and neither flag was set, the view stays at -1 with no item.
			this._currentItem = null;
			this._currentPosition = -1;

			if (this.IsEmpty || oldIsCurrentBeforeFirst)
			{
				InternalMoveCurrentToPosition(-1, false);
			}
			else if (oldIsCurrentAfterLast)
			{
				InternalMoveCurrentToPosition(this.Collection.Count, false);
			}
			else if (oldCurrentItem != null)
			{
				// An index of 0 or lower falls back to row 0, or to row 1 when any group
				// description exists. Any GroupItem at the chosen row is still skipped forward.
				int i = this.Collection.IndexOf(oldCurrentItem);
				if (i <=0)
					i = this.GroupDescriptions.Count == 0 ? 0 : 1;
				InternalMoveCurrentToPosition(i, false);
			}


			// The Reset notification is raised before CurrentChanged and before the property
			// notifications.
			RiseCollectionChanged();
			RiseCurrentChanged();

			if (this._isCurrentAfterLast != oldIsCurrentAfterLast) OnPropertyChanged("IsCurrentAfterLast");
			if (this._isCurrentBeforeFirst != oldIsCurrentBeforeFirst) OnPropertyChanged("IsCurrentBeforeFirst");
			if (this._currentPosition != oldCurrentPosition) OnPropertyChanged("CurrentPosition");
			if (this._currentItem != old) OnPropertyChanged("CurrentItem");
		}

		private void RiseCollectionChanged()
		{
			if (this.CollectionChanged != null)
				this.CollectionChanged(this,
									   new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		public SortDescriptionCollection SortDescriptions { get; private set; }
		public IEnumerable SourceCollection
		{
			get { return Collection; }
		}

		public IEnumerator GetEnumerator()
		{
			return this.Collection.GetEnumerator();
		}

		private bool _isSyncWithCurrentItem;
		/// <summary>
		/// True between BeginUpdate and EndUpdate, and while NormelizeSorting rewrites
		/// SortDescriptions, so those edits do not each trigger a sort.
		/// </summary>
		private bool _updatingSort;


		/// <summary>
		/// Only DeferHelper.Dispose calls this.
		/// </summary>
		private void EndDefer()
		{
			--_defferCount;
			if (_defferCount == 0)
			{
				this.Refresh();
			}
		}

		public bool IsSyncWithCurrentItem
		{
			get { return _isSyncWithCurrentItem; }
			set
			{
				_isSyncWithCurrentItem = value;
				OnPropertyChanged("IsSyncWithCurrentItem");
			}
		}

		public VirtualizingCollection Collection { get; private set; }


		public void BeginUpdate()
		{
			this._updatingSort = true;

		}

		/// <summary>
		/// Sends exactly one sort to the provider, even if nothing changed during the update.
		/// </summary>
		public void EndUpdate()
		{
			this._updatingSort = false;
			this.RefreshSort();
		}

		public void RefreshFilter()
		{
			this._itemsProvider.Filter();
		}

        public void Dispose()
        {
            if (this.Collection !=null)
            {
                this.Collection.Dispose();
            }
        }

		void SortDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (this._updatingSort) return;
			this.RefreshSort();
		}

		/// <summary>
		/// Rebuilds _groups from GroupDescriptions. Only GroupItemDescription entries are kept;
		/// other GroupDescription types are ignored.
		/// </summary>
		void WraperGroupDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this._groups.Clear();

			foreach (var group in GroupDescriptions)
			{
				if (group is GroupItemDescription)
				{
					this._groups.Add((GroupItemDescription)group);
				}
			}

			RefreshGroup();
		}

		private void UpdateGroupDescription()
		{
			// Each group takes the direction of the sort description with the same property name;
			// if several match, the last one wins.
			foreach (GroupItemDescription groupItem in this._groups)
			{
				foreach (SortDescription sortDescription in this.SortDescriptions.Where(sortDescription => sortDescription.PropertyName == groupItem.Name))
				{
					groupItem.SortDirection = sortDescription.Direction;
				}
			}
		}

		/// <summary>
		/// Collection.Reset runs first so that Refresh looks up the old current item in the reset
		/// rows.
		/// </summary>
		private void ItemsProvider_NeedRefresh()
		{
			Collection.Reset();
			Refresh();
		}

		/// <summary>
		/// Sort descriptions that name a group are left out of the list sent to the provider, since
		/// their direction is carried on the group description.
		/// </summary>
		private void RefreshSort()
		{
			NormelizeSorting();
			UpdateGroupDescription();

			_itemsProvider.Sort(GetSortDescription());
		}

		private void RefreshGroup()
		{
			NormelizeSorting();
			UpdateGroupDescription();

			// Unlike RefreshSort, the full SortDescriptions list is passed, group properties
			// included.
			_itemsProvider.Group(this._groups, this.SortDescriptions);
		}

		/// <summary>
		/// Collapses sort entries with the same PropertyName; a later entry replaces the earlier
		/// one in the earlier one's slot. Example: [Name Asc, Age Desc, Name Desc] becomes [Name
		/// Desc, Age Desc].
		/// </summary>
		private void NormelizeSorting()
		{
			var newSorting = new List<SortDescription>();

			foreach (var sortDesc in this.SortDescriptions)
			{
				var index = newSorting.FindIndex(s => s.PropertyName == sortDesc.PropertyName);
				if (index > -1)
				{
					newSorting[index] = sortDesc;
				}
				else
				{
					newSorting.Add(sortDesc);
				}
			}
			// The list is rewritten only if duplicates were removed. _updatingSort stops the Clear
			// and Add calls from re-entering RefreshSort.
			if (this.SortDescriptions.Count != newSorting.Count)
			{
				try
				{
					this._updatingSort = true;
					this.SortDescriptions.Clear();
					foreach (var sortDescription in newSorting)
					{
						SortDescriptions.Add(sortDescription);
					}
				}
				finally
				{
					this._updatingSort = false;
				}
			}
		}

		private List<SortDescription> GetSortDescription()
		{
			var normalSortDesc = this.SortDescriptions as IEnumerable<SortDescription>;
			foreach (var groupItemDescription in this._groups)
			{
				// Where is lazy, and each foreach iteration captures its own groupItemDescription,
				// so every filter excludes its own group name when ToList runs.
				normalSortDesc = normalSortDesc.Where(s => s.PropertyName != groupItemDescription.Name);
			}

			return normalSortDesc.ToList();
		}




		/// <summary>
		/// The view is read-only through IList; each method that would modify it throws.
		/// </summary>
		public int Add(object value)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public int IndexOf(object value)
		{
			return this.Collection.IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		public bool IsFixedSize
		{
			get { return this.Collection.IsFixedSize; }
		}

		public bool IsReadOnly
		{
			get { return this.Collection.IsReadOnly; }
		}

		public void Remove(object value)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Indexes the same rows as navigation, GroupItem rows included.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return this.Collection[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public void CopyTo(Array array, int index)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get { return this.Collection.Count; }
		}

		public bool IsSynchronized
		{
			get { return this.Collection.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return this.Collection.SyncRoot; }
		}

		/// <summary>
		/// Dispose clears its reference, so a second Dispose does not decrement the defer count
		/// again.
		/// </summary>
		private class DeferHelper : IDisposable
		{
			private VirtualizeCollectionView _collectionView;

			public DeferHelper(VirtualizeCollectionView collectionView)
			{
				this._collectionView = collectionView;
			}

			public void Dispose()
			{
				if (this._collectionView != null)
				{
					this._collectionView.EndDefer();
					this._collectionView = null;
				}

				GC.SuppressFinalize(this);
			}
		}
	}
}
