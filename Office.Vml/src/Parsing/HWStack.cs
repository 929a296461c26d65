/*
 * A stack over a growable array whose slots keep their contents, so Push hands back the item
 * already in the next slot instead of taking one. Push grows the array by the fixed growth step
 * when it is full, and Pop returns the new top item.
 */
using System;
using System.Collections.Generic;

namespace Office.Vml.Parsing 
{
    class HWStack<T> 
    {
        readonly int _growth;

        public HWStack(int growth)
        {
            _growth = growth;
        }

        public IEnumerable<T> GetItems()
        {
            int size = Count;
            for (int i = size -1; i >= 0; --i)
                yield return this[i];
        }
        
        #region property Count {get set}

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        int _count;
        #endregion

        int Size { get; set; }

        #region indexer [int i]

        public T this[int i]
        {
            // Bounds are checked against the array size, not Count, so slots above the top still
            // read back.
            get { return i < 0 || i >= Size ? default(T) : _items[i]; }
            set { _items[i] = value; }
        }

        T[] _items;

        #endregion
        
        #region Operations Push Pop

        public T Pop()
        {
            // With three items, Pop leaves two and returns item 1; popping the last item returns
            // default.
            --_count;
            if (_count > 0)
                return _items[_count - 1];
            else
                return default(T);
        }

        public T Push()
        {
            if (_count == Size)
            {
                // Growth must be positive, or Push on a full stack indexes past the unchanged
                // array.
                int newSize = Size + _growth;
                var newItems = new T[newSize];
                
                if (_items != null)
                    Array.Copy(_items, newItems, Size);
                
                Size = newSize;
                _items = newItems;
            }
            return _items[_count++];
        }

        #endregion
    }
}
