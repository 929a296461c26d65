using System.Windows;
using System.Windows.Media;

namespace WPFComponents.Utils.DragAndDrop
{
    /// <summary>
    /// Tree helpers for the drag and drop advisors.
    /// </summary>
    public static class DragDropManager
    {
        /// <summary>
        /// The element itself or its nearest visual ancestor of type T; null when there is none.
        /// </summary>
        public static T GetParent<T>(DependencyObject element) where T : UIElement
        {
            while (element != null)
            {
                var found = element as T;
                if (found != null)
                {
                    return found;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }
    }
}
