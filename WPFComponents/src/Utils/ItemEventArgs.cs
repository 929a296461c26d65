using System;

namespace WPFComponents.Utils
{
    /// <summary>
    /// Names the item a view acted on, such as the row the user double-clicked.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
    }
}
