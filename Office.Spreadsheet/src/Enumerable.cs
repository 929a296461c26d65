using System;
using System.Collections.Generic;
using System.Text;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Sequence helpers of this library. Its members are found before System.Linq's when called
	/// as Enumerable.X, so it carries the few of those this library calls that way.
	/// </summary>
	internal static class Enumerable
	{
		public static IEnumerable<T> Where<T>(IEnumerable<T> source, Func<T, bool> predicate)
		{
			return System.Linq.Enumerable.Where(source, predicate);
		}

		public static IEnumerable<TResult> Select<T, TResult>(IEnumerable<T> source, Func<T, TResult> selector)
		{
			return System.Linq.Enumerable.Select(source, selector);
		}

		public static List<T> ToList<T>(IEnumerable<T> source)
		{
			return new List<T>(source);
		}

		/// <summary>
		/// The sequences one after another.
		/// </summary>
		public static IEnumerable<T> Concat<T>(IEnumerable<IEnumerable<T>> sources)
		{
			foreach (IEnumerable<T> source in sources)
				foreach (T item in source)
					yield return item;
		}

		/// <summary>
		/// The text of each item joined by the separator, such as "Jan:Feb:Mar".
		/// </summary>
		public static string Concat<T>(this IEnumerable<T> source, Func<T, string> text, string separator)
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach (T item in source)
			{
				if (!first)
					sb.Append(separator);
				sb.Append(text(item));
				first = false;
			}
			return sb.ToString();
		}

		public static string Concat<T>(this IEnumerable<T> source, Func<T, string> text, char separator)
		{
			return Concat(source, text, separator.ToString());
		}

		/// <summary>
		/// The largest value, or the given value when there are none.
		/// </summary>
		public static double Max(this IEnumerable<double> source, double valueIfEmpty)
		{
			bool any = false;
			double max = 0;
			foreach (double value in source)
			{
				max = any ? Math.Max(max, value) : value;
				any = true;
			}
			return any ? max : valueIfEmpty;
		}
	}
}
