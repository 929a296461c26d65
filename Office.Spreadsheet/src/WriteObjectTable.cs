/*
 * Assigns each distinct object a 0-based id in insertion order and enumerates the objects in that
 * same order, so an object's position in the enumeration equals its id.
 */
using System.Collections;
using System.Collections.Generic;

namespace Office.Spreadsheet
{
    class WriteObjectTable<T> : IEnumerable<T>
    {
        readonly Dictionary<T, int> objToKey = new Dictionary<T, int>();
        readonly List<T> objs = new List<T>();

        /// <summary>
        /// A repeat Add is ignored and keeps the first id: adding x, y, x gives x 0, y 1 and Count
        /// 2. Equality follows the Dictionary's default comparer for T.
        /// </summary>
        public void Add(T record)
        {
            if (this.objToKey.ContainsKey(record))
                return;
            int id = this.objToKey.Count;
            this.objToKey.Add(record, id);
            this.objs.Add(record);
        }

        /// <summary>
        /// なければ、死ぬ
        /// </summary>
        public int this[T record]
        {
            get
            {
                return this.objToKey[record];
            }
        }

        public int Count
        {
            get { return this.objs.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return objs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
