/*
 * Returns the sequence itself when it already is a List<T>; otherwise returns a new list copied
 * from it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Components.Collection
{
	public static class IEnumerableExtensions
	{
		#region -->> Tables <<--

		public static List<T> AsList<T>(this IEnumerable<T> items)
		{
			if (items is List<T>)
			{
				return (List<T>)items;
			}

			return items.ToList();
		}

		#endregion -->> Tables <<--
	}
}
