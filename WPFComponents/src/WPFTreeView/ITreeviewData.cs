using System;

namespace WPFComponents.WPFTreeView
{
    /// <summary>
    /// This interface specifies a TreeView's model requirement.
    /// A viewmodel of a TreeView should implement this interface so the view will able to handle directly the model given from the viewmodel
    /// </summary>
    public interface ITreeviewData
    {
        /// <summary>
        /// The root node of the tree.
        /// </summary>
        ITreeviewNode Root { get; }

        /// <summary>
        /// A double click action for a treenode. implemented by a command.
        /// </summary>
        Action<Object> OpenTreeviewItem { get;}

        /// <summary>
        /// Get an item from the tree using its guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        Object GetItem(Guid guid);
    }
}
