/*
 * Provides LINQ-style helpers as plain static methods rather than extension methods, so callers
 * pass the sequence as an argument.
 */
using System.Collections.Generic;
using System;

namespace Office.Chart
{
    static class Enumerable
    {
        /// <summary>
        /// Lazy: the predicate runs only as the result is enumerated.
        /// </summary>
        public static IEnumerable<TSource> Where<TSource>(IEnumerable<TSource> source, Predicate<TSource> predicate)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Throws at once on a null source. Returns default(TSource) when nothing matches or the
        /// source is empty; that is null for reference types and 0 for numbers.
        /// </summary>
        public static TSource FirstOrDefault<TSource>(IEnumerable<TSource> source, Predicate<TSource> predicate)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return item;
                }
            }
            return default(TSource);
        }

        /// <summary>
        /// Walks the whole sequence. The int count is widened to double on return.
        /// </summary>
        public static double Count<T >( IEnumerable<T> enumerable )
        {
            int count = 0;
            foreach( T t in enumerable )
            	count ++;

            return count;
        }

        /// <summary>
        /// Lazy. It pulls one extra item before breaking. For example, with max 2 over five items
        /// it yields two items and reads a third. A max of 0 or less yields nothing but still reads
        /// the first item.
        /// </summary>
        public static IEnumerable<T> Take<T>( IEnumerable<T> source, int max )
        {
			int count = 0;
			foreach( T t in source )
			{
				if( count >= max ) break;
				count ++;
				yield return t;
			}
        }

        /// <summary>
        /// Nothing runs until the returned sequence is enumerated, and each item goes through the
        /// selector once per enumeration.
        /// </summary>
        public static IEnumerable<TResult> Select<TSource, TResult>(IEnumerable<TSource> source, Func<TSource,TResult> selector)
        {
            return selectIterator<TSource, TResult>(source, selector);
        }
        
        private static IEnumerable<TResult> selectIterator<TSource, TResult>(IEnumerable<TSource> source, Func<TSource,TResult> selector)
        {
        	foreach (TSource sourceItem in source)
            {
                yield return selector(sourceItem);
            }
        }
        
    }
}
