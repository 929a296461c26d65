/*
 * Picks a DataTemplate for an item by looking up a resource named after the item's runtime class.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.ConfigurationViews
{
    public class ViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            var view = item.GetType().Name;
            
            // An item of class FooViewModel resolves the key FooViewModelTemplate. The container
            // must be a FrameworkElement, and FindResource throws when no resource has the key.
            return GetTemplate(string.Format("{0}Template", view), container);
        }

        private DataTemplate GetTemplate(string key, DependencyObject container)
        {
            var element = (FrameworkElement) container;
            return (DataTemplate) element.FindResource(key);
        }
    }
}
