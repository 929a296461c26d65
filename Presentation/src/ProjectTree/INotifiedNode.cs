namespace Presentation.ProjectTree
{
    /// <summary>
    /// INotifiedNode.
    /// </summary>
    internal interface INotifiedNode
    {
        /// <summary>
        /// Called when the node has been expanded.
        /// Returns whether a children node has been expanded or not (use for exclusion expand event)
        /// </summary>
        bool OnExpand();
    }
}
