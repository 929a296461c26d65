using System;

namespace WPFComponents.Utils
{
    /// <summary>
    /// The item the user chose (e.g. double-clicked) in a view.
    /// </summary>
    public class ItemChosenEventArgs : EventArgs
    {
        public ItemChosenEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
    }
}
