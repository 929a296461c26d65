/*
 * Keeps items in insertion order in a list while a dictionary maps each distinct item to the first
 * equal instance added. GetItem returns that stored instance for any equal value and adds the
 * value when none is stored.
 */
using System;
using System.Collections.Generic;

namespace Office.Spreadsheet
{
    internal class HashList<T>
    {
        readonly Dictionary<T, T> _table = new Dictionary<T, T>();
        readonly List<T> _list = new List<T>();


        public HashList() { }


        public HashList(IEnumerable<T> e)
        {
            foreach (T t in e)
                Add(t);
        }

        public void Add(T t)
        {
            // The table keeps only the first equal instance, but the list takes every add, so
            // adding "a" twice gives Count 2 and one table entry.
            if (!_table.ContainsKey(t))
                _table.Add(t, t);

            _list.Add(t);
        }



        public Int32 Count
        {
            get
            {
                return _list.Count;
            }
        }

        public T this[Int32 i]
        {
            get
            {
                return _list[i];
            }
        }

        /// <summary>
        /// Returns the already stored equal instance, or stores t and returns it.
        /// </summary>
        public T GetItem(T t)
        {
            T obj;
            if (_table.TryGetValue(t, out obj))
                return obj;
            Add(t);
            return t;
        }


        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }



        internal bool Contains(T t)
        {
            return _table.ContainsKey(t);
        }

        internal void Remove(T node)
        {
            _table.Remove(node);
            _list.Remove(node);
        }
    }
}
