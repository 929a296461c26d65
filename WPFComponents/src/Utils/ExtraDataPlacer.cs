using System.Windows;

namespace WPFComponents.Utils
{
    /// <summary>
    /// Attaches a piece of data to an element of a view, e.g. the field or model a cell's text box
    /// shows, so that a click on the element can tell what it shows.
    /// </summary>
    public static class ExtraDataPlacer
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.RegisterAttached("Data", typeof(object), typeof(ExtraDataPlacer), new PropertyMetadata(null));

        public static object GetData(DependencyObject element)
        {
            return element.GetValue(DataProperty);
        }

        public static void SetData(DependencyObject element, object value)
        {
            element.SetValue(DataProperty, value);
        }
    }
}
