/*
 * Stores chart data points keyed by each point's own Index, so the indexer, RemoveAt and Contains
 * work by that index rather than by position. Every change raises one Reset notification instead
 * of per-item events. Enumeration returns the dictionary's values, whose order is not specified.
 */
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;

namespace Office.Chart
{
	public class DataPoints : IEnumerable<DataPoint>, INotifyCollectionChanged
	{
		private readonly Dictionary<int, DataPoint> points = new Dictionary<int, DataPoint>();

		#region INotifyCollectionChanged Members

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void NotifyCollectionChanged()
		{
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		#endregion

		#region IEnumerable<DataPoint> Members

		public IEnumerator<DataPoint> GetEnumerator()
		{
			return points.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		public DataPoint this[int index]
		{
			get { return points[index]; }
		}

		public void Add(DataPoint dataPoint)
		{
			// Dictionary.Add throws ArgumentException for a duplicate Index, and in that case no
			// notification is raised.
			points.Add(dataPoint.Index, dataPoint);
			NotifyCollectionChanged();
		}

		public void RemoveAt(int index)
		{
			// Removing an index that is not present does nothing to the dictionary but still
			// raises Reset.
			points.Remove(index);
			NotifyCollectionChanged();
		}

		public bool Contains(int index)
		{
			return points.ContainsKey(index);
		}

		public void Clear()
		{
			points.Clear();
			NotifyCollectionChanged();
		}
	}
}
