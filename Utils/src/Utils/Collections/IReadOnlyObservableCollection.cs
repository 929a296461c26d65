using System.Collections.Specialized;
using System.ComponentModel;

namespace Utils.Collections
{
    /// <summary>
    /// A read-only view of a collection that still reports its changes.
    /// </summary>
    public interface IReadOnlyObservableCollection<T> : IReadOnlyCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }
}
