using System.Windows;
using System.Windows.Media;

namespace WPFComponents.Utils
{
    /// <summary>
    /// Walks up from an element to the nearest enclosing element of a given type.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest visual ancestor of type T (the element itself is not matched), or null.
        /// Used from a grid cell to reach its row and grid.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
                return null;
            var parent = GetParent(element);
            while (parent != null)
            {
                var found = parent as T;
                if (found != null)
                    return found;
                parent = GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// Like FindVisualParent, but also follows the logical tree where the visual tree ends
        /// (e.g. content in a popup, or an element not yet shown), so a control finds its window.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
                return null;
            var current = GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            while (current != null)
            {
                var found = current as T;
                if (found != null)
                    return found;
                current = GetParent(current) ?? LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// VisualTreeHelper takes only visuals; text elements (runs, paragraphs) go up through
        /// their logical parent.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                return VisualTreeHelper.GetParent(element);
            var contentElement = element as FrameworkContentElement;
            return contentElement != null ? contentElement.Parent : null;
        }
    }
}
