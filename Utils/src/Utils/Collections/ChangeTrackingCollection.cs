/*
 * Wraps a list so that edits happen on an observable working copy, and each edit is also pushed as
 * an operation object onto an undo stack. Undo and Redo move operations between that stack and a
 * redo stack, rolling them back or committing them against the copy. They raise PropertyChanged
 * for Count, CanUndo and CanRedo. Commit replays the recorded operations onto a target list, by
 * default the original, and then drops the history. AddedItems and RemovedItems compare the
 * working copy with the original list by membership.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Utils.Collections
{
    public class ChangeTrackingCollection<T> : INotifyCollectionChanged, INotifyPropertyChanged, IList<T>
    {
        /// <summary>
        /// Creates a new ChangeTrackingCollection.
        /// </summary>
        /// <param name="original">The collection to track changes to.</param>
        public ChangeTrackingCollection(IList<T> original)
        {
            _original = original;
            // The working copy is built from original's items, so edits reach original only
            // through Commit.
            _current = new ObservableCollection<T>(original);
        }

        public ChangeTrackingCollection() : this(new List<T>()) {}



        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Handlers subscribe directly to the working copy, so the sender they receive is that
            // ObservableCollection rather than this wrapper.
            add { _current.CollectionChanged += value; }
            remove { _current.CollectionChanged -= value; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _current.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            _current.Add(item);
            PushOp(new AddItemOp<T>(item));
            OnPropertyChanged("Count");
        }

        public void Clear()
        {
            // The items are captured before clearing so the recorded operation still has them to
            // restore.
            T[] items = _current.ToArray();
            _current.Clear();
            PushOp(new ClearCollectionOp<T>(items));
            OnPropertyChanged("Count");
        }

        public bool Contains(T item)
        {
            return _current.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _current.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            bool result = _current.Remove(item);
            if (result)
            {
                PushOp(new RemoveItemOp<T>(item));
            }
            OnPropertyChanged("Count");
            return result;
        }

        public int Count
        {
            get { return _current.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler pc = this.PropertyChanged;
            if (pc != null)
            {
                pc(this, new PropertyChangedEventArgs(propName));
            }
        }


        public int IndexOf(T item)
        {
            return _current.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _current.Insert(index, item);
            PushOp(new InserItemOp<T>(index, item));
            OnPropertyChanged("Count");
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the operation can put it back at the same index.
            T item = this[index];
            _current.RemoveAt(index);
            PushOp(new RemoveItemAtOp<T>(index, item));
            OnPropertyChanged("Count");
        }

        public T this[int index]
        {
            get
            {
                return _current[index];
            }
            set
            {
                T oldValue = _current[index];
                _current[index] = value;
                // A replacement is recorded as removing the old value at the index and then
                // inserting the new one, grouped so that one Undo reverses both.
                PushOp(new CompoundOp<T>(new IListOp<T>[] { new RemoveItemAtOp<T>(index, oldValue), new InserItemOp<T>(index, value) }));
                OnPropertyChanged("Count");
            }
        }

        private readonly IList<T> _original;
        private readonly ObservableCollection<T> _current;
        private readonly Stack<IListOp<T>> _ops = new Stack<IListOp<T>>();
        private readonly Stack<IListOp<T>> _redoOps = new Stack<IListOp<T>>();


        private void PushOp(IListOp<T> op)
        {
            _ops.Push(op);
            // Any new edit discards the redo history, since those undone steps were recorded
            // against an earlier state of the list.
            _redoOps.Clear();
            NotifyOpsChanged();
        }

        private void NotifyOpsChanged()
        {
            OnPropertyChanged("CanUndo");
            OnPropertyChanged("CanRedo");
        }

        public void Undo()
        {
            // With nothing to undo, the call returns without changing anything or raising events.
            if (_ops.Count == 0)
                return;

            var op = _ops.Pop();
            op.Rollback(_current);
            _redoOps.Push(op);
            OnPropertyChanged("Count");
            NotifyOpsChanged();
        }

        public bool CanUndo
        {
            get { return _ops.Count > 0; }
        }

        public void Redo()
        {
            if (_redoOps.Count == 0)
                return;

            var op = _redoOps.Pop();
            op.Commit(_current);
            _ops.Push(op);
            OnPropertyChanged("Count");
            NotifyOpsChanged();
        }

        public bool CanRedo
        {
            get { return _redoOps.Count > 0; }
        }

        public void Commit(IList<T> target)
        {
            // Stack.ToArray lists the newest operation first, so Reverse replays the oldest first:
            // after Add a and then Remove b, the target sees the add before the remove.
            var ops = _ops.ToArray().Reverse();
            foreach (var op in ops)
            {
                op.Commit(target);
            }
            // Both stacks are emptied after the replay, so CanUndo and CanRedo return false
            // afterwards.
            _ops.Clear();
            _redoOps.Clear();

        }

        public void Commit()
        {
            Commit(_original);
        }

        public IEnumerable<T> AddedItems
        {
            // Membership uses Contains, so counts are ignored: an original of {a} and a copy of
            // {a, a} report no added items.
            get { return _current.Where(i => !_original.Contains(i)); }
        }

        public IEnumerable<T> RemovedItems
        {
            get
            {
                return _original.Where(i => !_current.Contains(i));
            }
        }

        public ObservableCollection<T> Current
        {
            get { return _current; }
        }
    }
}
