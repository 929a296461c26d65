/*
 * Picks a viewer DataTemplate by the item's runtime type name, searching resources from the
 * ContentPresenter container; null items and unmatched types get "Empty.ViewerTemplate".
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.ImageTable
{
    public class DefaultViewerContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var firstSelected = container as ContentPresenter;
            if (firstSelected == null)
            {
                throw new ArgumentException("Container must be of type: ContentPresenter");
            }

            if (item == null)
            {
                return firstSelected.TryFindResource("Empty.ViewerTemplate") as DataTemplate;
            }

            // Only the short type name is used: an item of type Email looks up
            // "Email.ViewerTemplate", so same-named types in different namespaces share one
            // template.
            var key = item.GetType().Name;
            var result = firstSelected.TryFindResource(string.Format("{0}.ViewerTemplate", key)) as DataTemplate;
            if (result == null)
            {
                return firstSelected.TryFindResource("Empty.ViewerTemplate") as DataTemplate;
            }

            return result;
        }
    }
}
