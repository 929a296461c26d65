/*
 * Blend behavior that keeps the newly selected item of a ListBox scrolled into view, subscribing
 * to SelectionChanged on attach and unsubscribing on detach.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace WPFComponents.Utils.Behaviors
{
    public class ListBoxScrollIntoViewBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        }

        private static void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null) return;

            // Single mode uses SelectedItem; other modes use the first newly added item, falling
            // back to SelectedItem when the change only removed items.
            var lastSelected = (listBox.SelectionMode == SelectionMode.Single)
                                ? listBox.SelectedItem
                                : (e.AddedItems.Count == 0)
                                    ? listBox.SelectedItem
                                    : e.AddedItems[0];

            if (lastSelected != null)
            {
                // Deferred through the dispatcher and preceded by UpdateLayout so scrolling runs
                // after the selection change is processed and items are laid out.
                listBox.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        listBox.UpdateLayout();
                                                        listBox.ScrollIntoView(lastSelected);
                                                    }));
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        }
    }
}
