/*
 * Selects the hierarchical data template for a tree item from the container's resources: main
 * nodes get MainTreeNodeHierarchicalTemplate and others get ChildTreeNodeHierarchicalTemplate.
 * Nothing is cached, and a missing resource yields null.
 */
using System.Windows;
using System.Windows.Controls;
using WPFComponents.ViewModels.Tree;

namespace WPFComponents.ValueConverters
{
    public class TreeViewItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {   
            var baseNode = item as BaseNode;
            var treeViewItem = (FrameworkElement)container;
            if (baseNode.IsMainNode)
            {
                return treeViewItem.TryFindResource("MainTreeNodeHierarchicalTemplate") as DataTemplate;
            }
            else
            {
                return treeViewItem.TryFindResource("ChildTreeNodeHierarchicalTemplate") as DataTemplate;
            } 
        }
    }
}
