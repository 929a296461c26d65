using System.Collections;
using System.Collections.Generic;

namespace Office.Spreadsheet.Collections
{
	/// <summary>
	/// A frugal dictionary holding at most one entry; adding another replaces it.
	/// </summary>
	internal class SingleItemDictionary<TValue> : IFrugalDictionary<TValue>
	{
		private KeyValuePair<int, TValue> _entry = FrugalHelper.GetEmptyPair<TValue>();

		public int Count
		{
			get { return FrugalHelper.IsSet(_entry.Key) ? 1 : 0; }
		}

		public void Add(int key, TValue value)
		{
			_entry = new KeyValuePair<int, TValue>(key, value);
		}

		public bool TryGetValue(int key, out TValue value)
		{
			if (FrugalHelper.IsSet(_entry.Key) && _entry.Key == key)
			{
				value = _entry.Value;
				return true;
			}
			value = default(TValue);
			return false;
		}

		public IEnumerator<int> GetEnumerator()
		{
			if (FrugalHelper.IsSet(_entry.Key))
				yield return _entry.Key;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
