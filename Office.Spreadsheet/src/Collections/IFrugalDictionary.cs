using System.Collections.Generic;

namespace Office.Spreadsheet.Collections
{
	/// <summary>
	/// A dictionary with integer keys made for holding very few entries. Enumerating it gives the
	/// keys.
	/// </summary>
	internal interface IFrugalDictionary<TValue> : IEnumerable<int>
	{
		int Count { get; }

		bool TryGetValue(int key, out TValue value);
	}
}
