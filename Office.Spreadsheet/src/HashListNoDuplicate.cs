using System.Collections;
using System.Collections.Generic;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A list that keeps insertion order and holds each item once; membership is looked up in a
	/// hash set, so Contains and Remove do not scan. Adding an item already held does nothing.
	/// </summary>
	internal class HashListNoDuplicate<T> : IEnumerable<T>
	{
		private readonly List<T> _items = new List<T>();
		private readonly HashSet<T> _set = new HashSet<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		public void Add(T item)
		{
			if (_set.Add(item))
				_items.Add(item);
		}

		public bool Contains(T item)
		{
			return _set.Contains(item);
		}

		public bool Remove(T item)
		{
			if (!_set.Remove(item))
				return false;
			_items.Remove(item);
			return true;
		}

		/// <summary>
		/// Enumerates a copy, so the list may change while a caller walks it.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return new List<T>(_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
