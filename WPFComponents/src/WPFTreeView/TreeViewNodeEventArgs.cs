using System;

namespace WPFComponents.WPFTreeView
{
    /// <summary>
    /// A folder's new checked state: IsSelected is true when it was checked.
    /// </summary>
    public class TreeViewNodeEventArgs : EventArgs
    {
        public TreeViewNodeEventArgs(bool isSelected)
        {
            IsSelected = isSelected;
        }

        public bool IsSelected { get; private set; }
    }
}
