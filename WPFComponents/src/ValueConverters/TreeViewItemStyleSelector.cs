/*
 * Gives main tree nodes the RootTreeViewItem style and all others BaseTreeViewItem, looked up from
 * the container's resources on each call. The item must be a BaseNode and the container a
 * FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;
using WPFComponents.ViewModels.Tree;

namespace WPFComponents.ValueConverters
{
    public class TreeViewItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var baseNode = item as BaseNode;
            var treeViewItem = (FrameworkElement)container;
            if (baseNode.IsMainNode)
            {
                return treeViewItem.TryFindResource("RootTreeViewItem") as Style;
            }
            return treeViewItem.TryFindResource("BaseTreeViewItem") as Style;
        }
    }
}
