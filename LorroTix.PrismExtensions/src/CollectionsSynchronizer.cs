/*
 * Mirrors every change of an observable source list into a second target list, shifting each
 * source index by a fixed offset so the mirrored items sit after whatever the target already held.
 * The constructor can copy the current source items and computes that offset. It then registers
 * with CollectionChangedEventManager, which delivers each source change to ReceiveWeakEvent.
 * ReceiveWeakEvent recovers the target from a WeakReference and passes the change to
 * HandleCollectionChanged. If the target has been collected, it calls UnhookCollections instead.
 * UnhookCollections stops event delivery and drops the target reference, so it is the end of the
 * synchronizer's working life.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace LorroTix.PrismExtensions
{
    /// <summary>
    /// Implements IWeakEventListener so the source's change events are routed through
    /// CollectionChangedEventManager and received in ReceiveWeakEvent.
    /// </summary>
    public class CollectionsSynchronizer<T> : IWeakEventListener
    {
        /// <summary>
        /// Holds the target only weakly, so the synchronizer alone does not keep it alive;
        /// UnhookCollections sets this field itself to null.
        /// </summary>
        protected WeakReference _targetCollection;
        /// <summary>
        /// Count of target items that come before the mirrored ones; every source index is shifted
        /// by this amount before it is used on the target.
        /// </summary>
        protected int _startingIndex;

        /// <summary>
        /// Passes false for useExistingSourceItems, so every item already in the target counts
        /// toward the offset and no source items are copied.
        /// </summary>
        public CollectionsSynchronizer(IList<T> sourceCollection, IList<T> targetCollection)
            : this (sourceCollection, targetCollection, false)
        {

        }

        /// <summary>
        /// Checks its arguments, optionally appends the current source items, fixes the offset, and
        /// only then starts listening; a null list throws ArgumentNullException, and a source
        /// without INotifyCollectionChanged throws ArgumentException.
        /// </summary>
        public CollectionsSynchronizer(IList<T> sourceCollection, IList<T> targetCollection, bool useExistingSourceItems)
        {
            if (sourceCollection == null) throw new ArgumentNullException("sourceCollection");
            if (!(sourceCollection is System.Collections.Specialized.INotifyCollectionChanged))
                throw new ArgumentException("'sourceCollection' parameter must implement the INotifyCollectionChanged interface.");
            if (targetCollection == null) throw new ArgumentNullException("targetCollection");
            // The copy appends to the end of the target, which is why the copied items can be
            // subtracted from the offset below.
            if (useExistingSourceItems && sourceCollection != null && targetCollection != null)
            {
                foreach (T item in sourceCollection)
                {
                    targetCollection.Add(item);
                }
            }

            _targetCollection = new WeakReference(targetCollection);
            // Taken after any initial copy, but the copied source items are excluded from the offset.
            // For example, a target with 2 own items plus 3 copied ones gets an offset of 2, and
            // source index 0 then maps to target index 2.
            _startingIndex = targetCollection.Count - (useExistingSourceItems ? sourceCollection.Count : 0);
            // Registration comes last, so no change event can arrive before the target reference
            // and offset are set.
            CollectionChangedEventManager.AddListener(sourceCollection as INotifyCollectionChanged, this);
        }

        /// <summary>
        /// Returns true in every path, telling the manager the event was handled; e is assumed to
        /// be NotifyCollectionChangedEventArgs because only this manager delivers events here.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            NotifyCollectionChangedEventArgs args = (NotifyCollectionChangedEventArgs)e;
            var destination = (IList<T>)_targetCollection.Target;

            if (destination == null)
            {
                // The ViewModel is garbage collected so we unhook our handler
                // This will only happen if the ViewModel's CollectionChanged event no longer has a hard reference
                UnhookCollections(sender as INotifyCollectionChanged);
                return true;
            }

            // A sender that is not an IList<T> gives null here; only the Reset branch reads the
            // source, and it then skips re-filling the target.
            var source = sender as IList<T>;
            HandleCollectionChanged(source, destination, args);
            return true;
        }

        /// <summary>
        /// Replays one change on the target by adding _startingIndex to each index in args; for
        /// example, with an offset of 2, adding two items at source index 1 inserts them at target
        /// indexes 3 and 4.
        /// </summary>
        protected virtual void HandleCollectionChanged(IList<T> sourceCollection, IList<T> targetCollection, NotifyCollectionChangedEventArgs args)
        {
            // All edits for one event run inside the scope returned by
            // BulkOperatorHelper.BulkOperation, which is disposed once the switch ends.
            using (BulkOperatorHelper.BulkOperation(targetCollection))
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            for (int i = 0; i < args.NewItems.Count; i++)
                            {
                                var item = (T)args.NewItems[i];
                                // Adding i keeps a multi-item add in the same order as in the
                                // source.
                                targetCollection.Insert(args.NewStartingIndex + i + _startingIndex, item);
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Remove:
                        {
                            foreach (var item in args.OldItems)
                            {
                                var convertedItem = (T)item;
                                // Removes at the same index each time because the later items move
                                // down after each removal; three items removed at source index 4
                                // with offset 2 mean RemoveAt(6) three times.
                                targetCollection.RemoveAt(args.OldStartingIndex + _startingIndex);
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Replace:
                        {
                            for (int i = 0; i < args.NewItems.Count; i++)
                            {
                                var item = (T)args.NewItems[i];
                                // Overwrites in place, so the target's Count does not change.
                                targetCollection[args.NewStartingIndex + i + _startingIndex] = item;
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Move:
                        {
                            for (int i = 0; i < args.NewItems.Count; i++)
                            {
                                // Each moved item is taken from the old start and inserted at the
                                // new start plus i; a single item moved from source 0 to 3 with
                                // offset 2 is RemoveAt(2) then Insert(5).
                                targetCollection.RemoveAt(args.OldStartingIndex + _startingIndex);
                                targetCollection.Insert(args.NewStartingIndex + i + _startingIndex, (T)args.NewItems[i]);
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Reset:
                        {
                            // Walks down from the end so removals do not shift the indexes still
                            // to be visited, and stops at the offset so the target's own leading
                            // items survive.
                            for (int i = targetCollection.Count - 1; i >= _startingIndex; i--)
                                targetCollection.RemoveAt(i);

                            if (sourceCollection != null)
                                foreach (var item in sourceCollection)
                                    targetCollection.Add(item);

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Stops delivery from source when it is given and clears the target reference in every
        /// case.
        /// </summary>
        public void UnhookCollections(INotifyCollectionChanged source)
        {
            if (source != null)
                CollectionChangedEventManager.RemoveListener(source, this);
            this._targetCollection = null;
        }
    }
}
