/*
 * Holds the outputs of a multi-item format clause and joins them into one string by concatenating
 * each item's ToString in list order.
 */
using System.Collections.Generic;
using System.Text;

namespace Office.Core
{
	public class CompositeFormattedValue
	{
		public CompositeFormattedValue(List<object> items)
		{
			_items = items;
		}

		public List<object> Items
		{
			get { return _items; }
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (object obj in Items)
			{
				sb.Append(obj.ToString());
			}
			return sb.ToString();
		}

		private readonly List<object> _items;
	}

}
