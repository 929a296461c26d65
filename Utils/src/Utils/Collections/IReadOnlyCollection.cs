using System.Collections.Generic;

namespace Utils.Collections
{
    /// <summary>
    /// A collection that can be counted, searched and indexed but not changed through this view.
    /// </summary>
    public interface IReadOnlyCollection<T> : IEnumerable<T>
    {
        int Count { get; }

        bool Contains(T item);

        T this[int index] { get; }
    }
}
