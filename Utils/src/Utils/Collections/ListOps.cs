using System.Collections.Generic;
using System.Linq;

namespace Utils.Collections
{
    /// <summary>
    /// Appends an item; undone by removing its last occurrence.
    /// </summary>
    internal class AddItemOp<T> : IListOp<T>
    {
        private readonly T _item;

        public AddItemOp(T item)
        {
            _item = item;
        }

        public void Commit(IList<T> list)
        {
            list.Add(_item);
        }

        public void Rollback(IList<T> list)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (EqualityComparer<T>.Default.Equals(list[i], _item))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Empties the list; undone by adding back the items it held, in their order.
    /// </summary>
    internal class ClearCollectionOp<T> : IListOp<T>
    {
        private readonly T[] _items;

        public ClearCollectionOp(T[] items)
        {
            _items = items;
        }

        public void Commit(IList<T> list)
        {
            list.Clear();
        }

        public void Rollback(IList<T> list)
        {
            list.Clear();
            foreach (var item in _items)
                list.Add(item);
        }
    }

    /// <summary>
    /// Removes the first occurrence of an item. It does not know the position, so undoing it adds
    /// the item back at the end.
    /// </summary>
    internal class RemoveItemOp<T> : IListOp<T>
    {
        private readonly T _item;

        public RemoveItemOp(T item)
        {
            _item = item;
        }

        public void Commit(IList<T> list)
        {
            list.Remove(_item);
        }

        public void Rollback(IList<T> list)
        {
            list.Add(_item);
        }
    }

    /// <summary>
    /// Inserts an item at an index; undone by removing at that index.
    /// </summary>
    internal class InserItemOp<T> : IListOp<T>
    {
        private readonly int _index;
        private readonly T _item;

        public InserItemOp(int index, T item)
        {
            _index = index;
            _item = item;
        }

        public void Commit(IList<T> list)
        {
            list.Insert(_index, _item);
        }

        public void Rollback(IList<T> list)
        {
            list.RemoveAt(_index);
        }
    }

    /// <summary>
    /// Removes the item at an index; undone by inserting the removed item there again.
    /// </summary>
    internal class RemoveItemAtOp<T> : IListOp<T>
    {
        private readonly int _index;
        private readonly T _item;

        public RemoveItemAtOp(int index, T item)
        {
            _index = index;
            _item = item;
        }

        public void Commit(IList<T> list)
        {
            list.RemoveAt(_index);
        }

        public void Rollback(IList<T> list)
        {
            list.Insert(_index, _item);
        }
    }

    /// <summary>
    /// Several operations done as one: committed in order, rolled back in reverse order.
    /// </summary>
    internal class CompoundOp<T> : IListOp<T>
    {
        private readonly IListOp<T>[] _ops;

        public CompoundOp(IListOp<T>[] ops)
        {
            _ops = ops;
        }

        public void Commit(IList<T> list)
        {
            foreach (var op in _ops)
                op.Commit(list);
        }

        public void Rollback(IList<T> list)
        {
            foreach (var op in _ops.Reverse())
                op.Rollback(list);
        }
    }
}
