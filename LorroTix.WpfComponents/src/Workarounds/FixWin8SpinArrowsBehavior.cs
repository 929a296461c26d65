/*
 * Adjusts a ScrollBar each time it loads, on an OS version at or above OsUtils.Windows8MinVersion.
 * It walks the bar's visual tree and sets the margins of elements named ArrowTop, contentPresenter
 * and ArrowBottom to zero. On older versions the template is left untouched.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using LorroTix.Utilities;

namespace LorroTix.WpfComponents.Workarounds
{
    internal class FixWin8SpinArrowsBehavior : System.Windows.Interactivity.Behavior<ScrollBar>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Loaded can fire more than once, and each time the walk runs again; repeating it only
            // sets the same margins to zero.
            AssociatedObject.Loaded += OnScrollBarLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing on detach stops later loads from changing the bar.
            AssociatedObject.Loaded -= OnScrollBarLoaded;
        }

        private void OnScrollBarLoaded(object sender, RoutedEventArgs e)
        {
            if (Environment.OSVersion.Version >= OsUtils.Windows8MinVersion)
                FixElement(AssociatedObject);
        }

        /// <summary>
        /// Recurses depth-first over the visual descendants. Matched elements are still searched,
        /// so nested elements with these names are reset too. Children that are not
        /// FrameworkElements are skipped together with their subtrees.
        /// </summary>
        private void FixElement(DependencyObject o)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = VisualTreeHelper.GetChild(o, i) as FrameworkElement;
                if (child != null)
                {
                    if (child.Name == "ArrowTop" ||
                        child.Name == "contentPresenter" ||
                        child.Name == "ArrowBottom")
                        child.Margin = new Thickness(0);
                    FixElement(child);
                }
            }
        }
    }
}
