using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The rows or columns of a worksheet. A row or column object is made the first time its index
	/// is asked for and kept from then on. Offsets (the distance of each one from the first) are
	/// cached up to MaxValidOffsetIndex; a change of length cuts the cache back.
	/// </summary>
	public abstract class DimensionCollection<T> : IEnumerable<T> where T : Dimension
	{
		private readonly Worksheet _worksheet;
		internal readonly Dictionary<int, T> _data = new Dictionary<int, T>();
		private readonly List<double> _offsets = new List<double>();
		private int _maxValidOffsetIndex = -1;

		internal DimensionCollection(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		public Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		/// <summary>
		/// The last valid zero-based index.
		/// </summary>
		internal abstract int MaxIndex { get; }

		/// <summary>
		/// Length of a row or column that has not been sized.
		/// </summary>
		protected abstract double DefaultLength { get; }

		internal bool ValidIndex(int index)
		{
			return index >= 0 && index <= MaxIndex;
		}

		public T this[int index]
		{
			get
			{
				if (!ValidIndex(index))
					throw new DimensionOutOfRangeException();
				T result;
				if (!_data.TryGetValue(index, out result))
				{
					result = create(index);
					_data.Add(index, result);
					onCollectionChanged(NotifyCollectionChangedAction.Add, result);
				}
				return result;
			}
		}

		/// <summary>
		/// Raised when a row or column object is made or stored.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void onCollectionChanged(NotifyCollectionChangedAction action, T item)
		{
			NotifyCollectionChangedEventHandler handler = CollectionChanged;
			if (handler != null)
				handler(this, new NotifyCollectionChangedEventArgs(action, item));
		}

		private T create(int index)
		{
			Dimension dimension = typeof(T) == typeof(Row) ? (Dimension)new Row(_worksheet) : new Column(_worksheet, index);
			dimension.Index = index;
			return (T)dimension;
		}

		/// <summary>
		/// Stores a row or column made elsewhere, replacing whatever was kept at its index.
		/// </summary>
		internal void Add(T item)
		{
			_data[item.Index] = item;
			TruncateOffsets(item.Index, item.Length);
			onCollectionChanged(NotifyCollectionChangedAction.Add, item);
		}

		#region Offsets

		internal int MaxValidOffsetIndex
		{
			get { return _maxValidOffsetIndex; }
			set
			{
				_maxValidOffsetIndex = Math.Min(value, _offsets.Count - 1);
			}
		}

		private double lengthAt(int index)
		{
			T item;
			if (_data.TryGetValue(index, out item))
				return item.Length;
			return DefaultLength;
		}

		/// <summary>
		/// Distance of the start of the given row or column from the first one.
		/// </summary>
		internal double GetOffset(int index)
		{
			if (index <= _maxValidOffsetIndex)
				return _offsets[index];
			if (_maxValidOffsetIndex < 0)
			{
				setOffset(0, 0);
			}
			while (_maxValidOffsetIndex < index)
			{
				int last = _maxValidOffsetIndex;
				double length = lengthAt(last);
				// Measuring a row may cut the cache back to that row, which it already ends at.
				setOffset(last + 1, _offsets[last] + length);
			}
			return _offsets[index];
		}

		private void setOffset(int index, double offset)
		{
			if (index < _offsets.Count)
				_offsets[index] = offset;
			else
				_offsets.Add(offset);
			_maxValidOffsetIndex = index;
		}

		/// <summary>
		/// The length of the given row or column changed, so the offsets after it are stale.
		/// </summary>
		internal void TruncateOffsets(int index, double length)
		{
			if (_maxValidOffsetIndex > index)
				_maxValidOffsetIndex = index;
		}

		/// <summary>
		/// The index of the row or column that holds the given distance from the first one.
		/// </summary>
		internal int GetIndexForOffset(double offset)
		{
			int index = 0;
			while (index < MaxIndex && GetOffset(index + 1) <= offset)
				index++;
			return index;
		}

		#endregion

		/// <summary>
		/// Raised after lengths or visibility changed, so views lay themselves out again.
		/// </summary>
		public event EventHandler LayoutChanged;

		internal void RaiseLayoutChanged()
		{
			EventHandler handler = LayoutChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// The rows or columns made so far, in index order.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			List<int> keys = new List<int>(_data.Keys);
			keys.Sort();
			foreach (int key in keys)
				yield return _data[key];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
