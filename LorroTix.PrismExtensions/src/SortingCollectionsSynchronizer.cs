/*
 * Mirrors changes of a source list into a target list that may also hold items from elsewhere, and
 * can keep the target sorted. Each non-null item it copies is recorded in _appendedItems, so a
 * Reset removes only the recorded items from the target before copying the whole source again.
 * After an add, replace or reset that changed something, KeepTargetSorted sorts the target with
 * Comparer or, when Comparer is null, with the item type's own ordering.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using LorroTix.Collections;
using LorroTix.Collections.Weak;

namespace LorroTix.PrismExtensions
{
	public class SortingCollectionsSynchronizer<T> : CollectionsSynchronizer<T> where T : class
	{
    /// <summary>
    /// Computed once per closed generic type. True when T implements IComparable or
    /// IComparable&lt;T&gt;, which the parameterless sort fallback needs.
    /// </summary>
    private static bool _isTypeComparable = (typeof(IComparable).IsAssignableFrom(typeof(T)) || typeof(IComparable<T>).IsAssignableFrom(typeof(T)));

    public IComparer<T> Comparer
    {
      get;
      set;
    }
    public bool KeepTargetSorted
    {
      get;
      set;
    }

    /// <summary>
    /// Records which target items came from the source. Nulls are never recorded, so null items
    /// copied to the target survive a Reset.
    /// </summary>
    protected WeakHashSet<T> _appendedItems = new WeakHashSet<T>();

		public SortingCollectionsSynchronizer(IList<T> sourceCollection, IList<T> targetCollection)
			: this(sourceCollection, targetCollection, false)
		{
		}
		public SortingCollectionsSynchronizer(IList<T> sourceCollection, IList<T> targetCollection, bool useExistingSourceItems)
			: base(sourceCollection, targetCollection, useExistingSourceItems)
		{
      // Seeds the record with the source's current items, so a later Reset treats them as items of
      // this synchronizer. Nothing is copied to the target here.
      if (useExistingSourceItems)
      {
        if (sourceCollection != null && targetCollection != null)
        {
          foreach (var item in sourceCollection)
          {
            if (item != null)
              _appendedItems.Add(item);
          }
        }
      }
    }
    protected override void HandleCollectionChanged(IList<T> sourceCollection, IList<T> targetCollection, NotifyCollectionChangedEventArgs args)
		{
			using (BulkOperatorHelper.BulkOperation(targetCollection))
			{
        bool somethingChanged = false;
        // A Move event matches no case, so somethingChanged stays false and no sort runs.
        switch (args.Action)
        {
          case NotifyCollectionChangedAction.Add:
            somethingChanged = args.NewItems.Count > 0;
            // Items are appended to the end of the target, not placed at their source index; the
            // sort step orders them afterwards if enabled.
            foreach (T item in args.NewItems)
            {
              if (item != null)
                _appendedItems.Add(item);
              targetCollection.Add(item);
            }
            break;
          case NotifyCollectionChangedAction.Remove:
            // For each old item, the first equal occurrence in the target is removed.
            somethingChanged = args.OldItems.Count > 0;
            foreach (T item in args.OldItems)
            {
              if (item != null)
                _appendedItems.Remove(item);
              targetCollection.Remove(item);
            }
            break;
          case NotifyCollectionChangedAction.Replace:
            somethingChanged = args.NewItems.Count > 0;
            // Old and new items are paired by position. The new item takes the old item's slot in
            // the target; if the old item is not in the target, the new item is neither added nor
            // recorded.
            for (int i = 0; i < args.NewItems.Count; i++)
            {
              T oldItem = (T)args.OldItems[i];
              T newItem = (T)args.NewItems[i];
              if (oldItem != null)
                _appendedItems.Remove(oldItem);
              var idx = targetCollection.IndexOf(oldItem);
              if (idx >= 0)
              {
                if (newItem != null)
                  _appendedItems.Add(newItem);
                targetCollection[idx] = newItem;
              }
            }
            break;
          case NotifyCollectionChangedAction.Reset:
            somethingChanged = _appendedItems.Count > 0;
            // Walking from the end keeps RemoveAt from shifting indices that are still to be
            // visited. Example: target [x, b, a] with b and a recorded and the source now [c]
            // becomes [x], then [x, c]; with KeepTargetSorted and string items it ends as [c, x].
            for (int i = targetCollection.Count - 1; i >= 0; i--)
            {
              var currentItem = targetCollection[i];
              if (currentItem != null &&  _appendedItems.Contains(currentItem))
                targetCollection.RemoveAt(i);
            }
            _appendedItems.Clear();
            if (sourceCollection != null)
            {
              foreach (var item in sourceCollection)
              {
                if (item != null)
                  _appendedItems.Add(item);
                targetCollection.Add(item);
                somethingChanged = true;
              }
            }
            break;
        }
        // Remove skips sorting, since removal keeps order.
        if (somethingChanged && args.Action != NotifyCollectionChangedAction.Remove && KeepTargetSorted)
        {
          // An explicit Comparer takes precedence. Without one, the natural ordering is used only
          // when T is comparable; otherwise the target keeps insertion order.
          if (Comparer != null)
          {
            using (BulkOperatorHelper.BulkOperation(targetCollection))
              targetCollection.Sort(Comparer);
          }
          else if (_isTypeComparable)
          {
            using (BulkOperatorHelper.BulkOperation(targetCollection))
              targetCollection.Sort();
          }
        }
			}
		}
	}
}
