/*
 * Provides a set built on a Dictionary that stores each item as both key and value. Add throws on
 * a duplicate, as Dictionary.Add does, while TryAdd and the constructor skip duplicates.
 * Enumeration yields the keys.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.Collections {
    class Hashset<T> : Dictionary<T, T>, IEnumerable<T> {
        public Hashset() : base() { }
        public Hashset(IEnumerable<T> items) { foreach (var item in items) if (!ContainsKey(item)) Add(item); }
        public new void Add(T t) { base.Add(t, t); }
        public void TryAdd(T t) { if (!ContainsKey(t)) base.Add(t, t); }
        public new IEnumerator<T> GetEnumerator() {
            foreach (var item in Keys)
                yield return item;
        }
    }
}
