/*
 * Picks the hex editor template for values whose exact runtime type is long, int, uint or ulong
 * and the simple box otherwise, looking both up as resources from the container.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.ChainComposer
{
    public class PropertyEditorTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Type[] types = new Type[] { typeof(long), typeof(int), typeof(uint), typeof(ulong) };
            // The match is on exact type only: short, byte and enum values get the simple box, and
            // a null item throws.
            if (types.Contains(item.GetType()))
            {
                return GetTemplate(container, "HexBoxPropertyTemplate");
            }
            return GetTemplate(container, "SimplePropertyBoxTemplate");
        }

        private DataTemplate GetTemplate(DependencyObject container, string resourceName)
        {
            FrameworkElement element = (FrameworkElement)container;
            return element.FindResource(resourceName) as DataTemplate;
        }
    }
}
