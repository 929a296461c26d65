using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LorroTix.Collections.Observables
{
    /// <summary>
    /// An ObservableCollection that, while a bulk operation is open, keeps its change events to
    /// itself and reports them as a single Reset when the last operation closes.
    /// </summary>
    public class BulkObservableCollection<T> : ObservableCollection<T>, IBulkOperator
    {
        private int _bulkOperationCount;
        private bool _changedDuringBulkOperation;
        private ReadOnlyObservableCollection<T> _readOnlyAccessor;

        public BulkObservableCollection()
        {
        }

        public BulkObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Created once, so every caller shares one read-only wrapper.
        /// </summary>
        public ReadOnlyObservableCollection<T> AsReadOnly()
        {
            if (_readOnlyAccessor == null)
            {
                _readOnlyAccessor = new ReadOnlyObservableCollection<T>(this);
            }
            return _readOnlyAccessor;
        }

        public void BeginBulkOperation()
        {
            _bulkOperationCount++;
        }

        /// <summary>
        /// An End without a matching Begin is ignored.
        /// </summary>
        public void EndBulkOperation()
        {
            if (_bulkOperationCount == 0)
            {
                return;
            }
            if (--_bulkOperationCount == 0 && _changedDuringBulkOperation)
            {
                _changedDuringBulkOperation = false;
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public void Sort()
        {
            Sort(Comparer<T>.Default);
        }

        /// <summary>
        /// Listeners see one Reset, and only if some item moved.
        /// </summary>
        public void Sort(IComparer<T> comparer)
        {
            BeginBulkOperation();
            try
            {
                IListExtensions.Sort(this, comparer);
            }
            finally
            {
                EndBulkOperation();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_bulkOperationCount > 0)
            {
                _changedDuringBulkOperation = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_bulkOperationCount > 0)
            {
                return;
            }
            base.OnPropertyChanged(e);
        }
    }
}
