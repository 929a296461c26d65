using WPFComponents.WPFTreeView;

namespace WPFComponents.Services.Tag
{
    /// <summary>
    /// A folder of the data files' folder tree that starts collapsed, unlike tree nodes in
    /// general, so a deep tree opens showing its top folders only.
    /// </summary>
    public class CollapsedTreeViewNodeVM : TreeViewNodeDataFileItemVM
    {
        public CollapsedTreeViewNodeVM(string text)
            : base(text)
        {
            IsExpanded = false;
        }
    }
}
