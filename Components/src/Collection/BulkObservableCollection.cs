using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Components.Collection
{
	/// <summary>
	/// Collection that holds back change notifications while one or more bulk operations are open,
	/// then raises a single event.
	/// </summary>
	public class BulkObservableCollection<T> : ObservableCollection<T>, IBulkOperator
	{
		#region Fields

		private bool _collectionChangedDuringRangeOperation;
		/// <summary>
		/// Nesting counter; notifications go out only when it returns to zero.
		/// </summary>
		protected int _bulkOperationCount;
		private ReadOnlyObservableCollection<T> _readOnlyAccessor;

		#endregion

		#region Constructors

		public BulkObservableCollection()
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="BulkObservableCollection&lt;T>" /> class that contains elements copied from
		///     the specified collection and has sufficient capacity to accommodate the number of elements copied.
		/// </summary>
		/// <param name="collection">The collection whose elements are copied to the new list.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///     The <see cref="collection" /> argument is null.
		/// </exception>
		public BulkObservableCollection(IEnumerable<T> collection)
			: base(collection)
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="BulkObservableCollection&lt;T>" /> class that contains elements copied from
		///     the specified list.
		/// </summary>
		/// <param name="list">The list whose elements are copied to the new list.</param>
		/// <remarks>
		///     The elements are copied onto the <see cref="BulkObservableCollection&lt;T>" /> in the same order they are read by the
		///     enumerator of the list.
		/// </remarks>
		/// <exception cref="T:System.ArgumentNullException">
		///     The <paramref name="list" /> is a null reference
		///     (Nothing in Visual Basic).
		/// </exception>
		public BulkObservableCollection(List<T> list)
			: base(list)
		{
		}

		#endregion

		#region Methods

		public virtual void AddRange(IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// When the input is already an IList it is the Add event's item list directly;
			// otherwise items are collected while being added.
			IList changedItems = collection as IList;
			try
			{
				BeginBulkOperation();
				var useCache = false;

				if (changedItems == null)
				{
					useCache = true;
					changedItems = new List<object>();
				}

				foreach (var i in collection)
				{
					Add(i);
					if (useCache)
					{
						changedItems.Add(i);
					}
				}
			}
			finally
			{
				// Raised while the count is still above zero, so it only sets the changed flag;
				// the closing call then sends one Reset with Count and Item[], which views bound
				// to the collection take where they would refuse an Add of several items.
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems));
				EndBulkOperation();
			}
		}

		public virtual void RemoveRange(IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			try
			{
				BeginBulkOperation();
				foreach (var i in collection)
				{
					Remove(i);
				}
			}
			finally
			{
				// Only sets the changed flag, as in AddRange; the closing call sends the Reset.
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, collection.AsList()));
				EndBulkOperation();
			}
		}

		public ReadOnlyObservableCollection<T> AsReadOnly()
		{
			// Created once and reused, so every caller shares one read-only wrapper.
			if (_readOnlyAccessor == null) { _readOnlyAccessor = new ReadOnlyObservableCollection<T>(this); }
			return _readOnlyAccessor;
		}

		public virtual void BeginBulkOperation()
		{
			_bulkOperationCount++;
		}

		public virtual void EndBulkOperation()
		{
			// Extra End calls without a matching Begin are ignored instead of driving the counter
			// negative.
			if (_bulkOperationCount > 0)
			{
				if (--_bulkOperationCount == 0)
				{
					if (_collectionChangedDuringRangeOperation)
					{
						// One Reset replaces all the individual changes made during the bulk
						// operation.
						OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
						_collectionChangedDuringRangeOperation = false;

						OnPropertyChanged(new PropertyChangedEventArgs("Count"));
						OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
					}
				}
			}
		}

		#endregion

		#region Overriden Methods

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (_bulkOperationCount == 0)
			{
				base.OnCollectionChanged(e);
				return;
			}

			// Only records that a change happened; the individual event is dropped.
			_collectionChangedDuringRangeOperation = true;
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (_bulkOperationCount == 0)
			{
				base.OnPropertyChanged(e);
			}
		}

		#endregion

		#region Sort

		public virtual void Sort()
		{
			Sort(0, Count, Comparer<T>.Default);
		}

		public virtual void Sort(IComparer<T> comparer)
		{
			Sort(0, Count, comparer);
		}

		protected virtual void Sort(int index, int length, IComparer<T> comparer)
		{
			// A null comparer or an empty range leaves the collection untouched and raises
			// nothing.
			if (comparer == null || length <= 0)
				return;
			try
			{
				BeginBulkOperation();
				IListExtensions.Sort(this, index, length, comparer);
			}
			finally
			{
				// Raised while the count is still above zero, so it is discarded; EndBulkOperation
				// sends the Reset if any swap happened.
				OnPropertyChanged(new PropertyChangedEventArgs("this[]"));
				EndBulkOperation();
			}
		}

		#endregion

	}

}
