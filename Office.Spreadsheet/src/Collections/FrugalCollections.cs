/*
 * Supports small integer-keyed dictionaries. FrugalHelper reserves int.MinValue as the marker for
 * an unused key slot, and FrugalDictionaryCollection presents the values of an IFrugalDictionary
 * as a collection that can only be counted, enumerated or cleared.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.Collections
{
	internal static class FrugalHelper
	{
		/// <summary>
		/// IsSet treats this value as "no key", so int.MinValue cannot serve as a real key.
		/// </summary>
		private const int InvalidKey = int.MinValue;

		internal static bool IsSet(int _entry)
		{
			return !(_entry == InvalidKey);
		}
		
		internal static KeyValuePair<int,TValue> GetEmptyPair<TValue>()
		{
			return new KeyValuePair<int, TValue>(InvalidKey, default(TValue));
		}
	}
	
	/// <summary>
	/// Add, Contains, CopyTo and Remove all throw NotSupportedException.
	/// </summary>
	internal class FrugalDictionaryCollection<TValue> : ICollection<TValue>
	{
		private IFrugalDictionary<TValue> dic;

		public FrugalDictionaryCollection(IFrugalDictionary<TValue> dic)
		{
			this.dic = dic;
		}

		public void Add(TValue item)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Replaces only this view's reference with a new SingleItemDictionary; the dictionary
		/// passed to the constructor is left unchanged.
		/// </summary>
		public void Clear()
		{
			dic = new SingleItemDictionary<TValue>();
		}

		public bool Contains(TValue item)
		{
			throw new System.NotSupportedException();
		}

		public void CopyTo(TValue[] array, int arrayIndex)
		{
			throw new System.NotSupportedException();
		}

		public int Count
		{
			get { return dic.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool Remove(TValue item)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Walks the dictionary's keys and looks each one up, so values come out in key-enumeration
		/// order; the TryGetValue result is not checked.
		/// </summary>
		public IEnumerator<TValue> GetEnumerator()
		{
			foreach (int key in dic)
			{
				TValue value;
				dic.TryGetValue(key, out value);
				yield return value;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
