/*
 * LINQ-style helpers: one runs an action on each item, the other copies a sequence into a
 * WPF-bindable ObservableCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WPFComponents.DecodingTool.UI.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
            foreach (var item in source) {
                action(item);
            }
        }

        /// <summary>
        /// Enumerates the source once, copying items in order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerable) {
            return new ObservableCollection<T>(enumerable);
        }
    }
}
