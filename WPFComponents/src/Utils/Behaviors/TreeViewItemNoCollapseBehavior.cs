/*
 * Keeps the attached TreeViewItem open by setting IsExpanded back to true whenever it collapses,
 * and removes that handler when the behavior detaches.
 */
namespace WPFComponents.Utils.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    public class TreeViewItemNoCollapseBehavior : Behavior<TreeViewItem>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Collapsed += this.AssociatedObjectCollapsed;
        }

        private void AssociatedObjectCollapsed(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.IsExpanded = true;
        }

        protected override void OnDetaching()
        {
            // Unsubscribing means the item no longer references the detached behavior or reopens
            // itself.
            this.AssociatedObject.Collapsed -= this.AssociatedObjectCollapsed;
            base.OnDetaching();
        }
    }
}
