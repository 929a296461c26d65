/*
 * Picks a view's template by asking a view model for a resource key and looking it up from the
 * container. Other items, or an empty key, get no template.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.Utils.MVVM
{
    public class ViewModelDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is BaseViewModel)
            {
                var viewModel = item as BaseViewModel;

                return GetTemplate(viewModel.GetTemplateKey(), container);
            }

            return null;
        }

        private DataTemplate GetTemplate(string key, DependencyObject container)
        {
            if (string.IsNullOrEmpty(key))
                return null;

            var frameworkElement = (FrameworkElement)container;
            // FindResource throws if the key cannot be found, and the cast requires a
            // FrameworkElement container.
            return (DataTemplate)frameworkElement.FindResource(key);
        }
    }
}
