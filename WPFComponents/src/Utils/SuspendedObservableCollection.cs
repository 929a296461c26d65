/*
 * Observable collection whose change notifications can be muted. Between BeginUpdate and EndUpdate
 * every collection and property change event is dropped, and EndUpdate then raises one Reset and
 * one Count change.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace WPFComponents.Utils
{
    public class SuspendedObservableCollection<T> : ObservableCollection<T>
    {
        private bool _isUpdating;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_isUpdating)
            {
                return;
            }
            base.OnCollectionChanged(e);
        }
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_isUpdating)
            {
                return;
            }
            base.OnPropertyChanged(e);
        }
        public void BeginUpdate()
        {
            _isUpdating = true;
        }
        public void EndUpdate()
        {
            _isUpdating = false;
            // Reset is raised because the dropped individual changes cannot be replayed, so
            // listeners must re-read the whole list.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }
    }
}
