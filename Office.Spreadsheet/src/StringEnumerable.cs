/*
 * Joins sequences into one string with a StringBuilder. The first flag puts the separator only
 * between items, so an empty source gives "" and a single item gets no separator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Office.Spreadsheet {
	/// <summary>
	/// Static class containing helpers that join the items of a sequence
	/// into a single string.
	/// </summary>
	internal static class StringEnumerable {

		/// <summary>
		/// Items are appended through the object overload; for example, 1,2,3 with ", " gives "1,
		/// 2, 3".
		/// </summary>
		public static string Concat<TSource>(
			IEnumerable<TSource> source, 
			string separator) 
		{
			bool first = true;
			StringBuilder sb = new StringBuilder();

			foreach(TSource i in source) {
				if (!first) {
					sb.Append(separator);
				}
				sb.Append(i);
				first = false;
			}
			
			return sb.ToString();
		}

		/// <summary>
		/// The selector is called once per item, in enumeration order.
		/// </summary>
		public static string Concat<TSource>(
			IEnumerable<TSource> source,
			Func<TSource, string> selector,
			string separator) 
		{
			bool first = true;
			StringBuilder sb = new StringBuilder();

			foreach(TSource i in source) {
				if (!first) {
					sb.Append(separator);
				}
				sb.Append(selector(i));
				first = false;
			}
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Same as the string-separator overload, but the separator is appended as a single char.
		/// </summary>
		public static string Concat<TSource>(
			IEnumerable<TSource> source,
			Func<TSource, string> selector,
			char separator) 
		{
			bool first = true;
			StringBuilder sb = new StringBuilder();

			foreach(TSource i in source) {
				if (!first) {
					sb.Append(separator);
				}
				sb.Append(selector(i));
				first = false;
			}
			
			return sb.ToString();
		}		
	}
}
