using System.Windows;
using System.Windows.Controls;
using Presentation.ViewModels.Tree;

namespace Presentation.ValueConverters
{
    /// <summary>
    /// Provides the correct treeview item to be used for the current node
    /// </summary>
    public class TreeViewItemStyleSelector : StyleSelector
    {        
        /// <summary>
        /// Selects the appropriate style based on the item type
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            BaseNode node = item as BaseNode;
            FrameworkElement element = (FrameworkElement)container;
            // The style follows the parent's type, not the node's, so direct children of a root
            // get the root item style; item must be a BaseNode whose Parent is set.
            return
                typeof(BaseRootNode).IsAssignableFrom(node.Parent.GetType())
                ? element.TryFindResource("RootTreeViewItem") as Style
                : element.TryFindResource("BaseTreeViewItem") as Style;            
        }
    }
}
