// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;

namespace ActiproSoftware.Text.Utility
{
    /// <summary>
    /// Tells which item was added to or removed from a collection.
    /// </summary>
    public class CollectionChangeEventArgs<T> : EventArgs
    {
        public CollectionChangeEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
