/*
 * Two attached properties for TreeViewItem. IsBroughtIntoViewWhenSelected scrolls to and focuses
 * an item when it becomes selected, and at once when set on an item that is already selected.
 * FixExpandFocus routes both Expanded and Collapsed to one handler. While the left mouse button is
 * down, that handler marks the event handled and defers BringIntoView through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WPFComponents.Utils.Behaviors
{
    public static class TreeViewItemBehavior
    {
        #region Properties

        public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty = DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected", typeof(bool), typeof(TreeViewItemBehavior), new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));
        public static bool GetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenSelectedProperty);
        }
        public static void SetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
        }
        #endregion

        #region OnIsBroughtIntoViewWhenSelectedChanged
        private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var item = depObj as TreeViewItem;
            if (item == null)
            {
                return;
            }
            // Guards the cast below against a value that is not a bool.
            if (!(e.NewValue is bool))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                item.Selected += OnTreeViewItemSelected;
            }
            else
            {
                item.Selected -= OnTreeViewItemSelected;
            }
            // Runs whatever the new value is, so an item already selected is scrolled to and
            // focused immediately rather than at its next Selected event.
            if (item.IsSelected)
            {
                item.BringIntoView();
                item.Focus();
            }
        }
        #endregion

        #region OnTreeViewItemSelected
        private static void OnTreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            // Selected bubbles up through ancestor items; acting only when the sender raised it
            // keeps parents from scrolling to themselves when a child is selected.
            if (!Object.ReferenceEquals(sender, e.OriginalSource))
            {
                return;
            }
            var item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
                item.Focus();
            }
        }
        #endregion

        public static readonly DependencyProperty FixExpandFocusProperty =
            DependencyProperty.RegisterAttached("FixExpandFocus", typeof(bool), typeof(TreeViewItemBehavior),
                                                new UIPropertyMetadata(false, FixExpandFocusChanged));

        public static bool GetFixExpandFocus(DependencyObject obj)
        {
            return (bool)obj.GetValue(FixExpandFocusProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TreeViewItem))]
        public static void SetFixExpandFocus(DependencyObject obj, bool value)
        {
            obj.SetValue(FixExpandFocusProperty, value);
        }


        private static void FixExpandFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as TreeViewItem;

            if ((bool)e.NewValue)
            {
                // Collapsed shares the Expanded handler, so both directions get the same
                // treatment.
                treeViewItem.Expanded += sv_Expanded;
                treeViewItem.Collapsed += sv_Expanded;
            }
            else
            {
                treeViewItem.Expanded -= sv_Expanded;
                treeViewItem.Collapsed -= sv_Expanded;
            }
        }

        static void sv_Expanded(object sender, RoutedEventArgs e)
        {
            // Only toggles made while the left button is held are handled; keyboard expansion
            // leaves the event untouched.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Marking the event handled stops it from bubbling to ancestor items.
                e.Handled = true;
                var tvi = sender as TreeViewItem;
                // Input priority ranks below Render, so the queued BringIntoView normally runs
                // after the layout pass caused by the expand or collapse.
                tvi.Dispatcher.BeginInvoke(new Action(tvi.BringIntoView), DispatcherPriority.Input, null);
            }
        }
    }
}
