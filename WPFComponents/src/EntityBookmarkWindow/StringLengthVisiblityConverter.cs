/*
 * Binding converter that collapses an element when the bound value is null or its text is empty.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WPFComponents.EntityBookmarkWindow
{
    public class StringLengthVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values that are not strings go through ToString, so the number 0 becomes "0" and
            // stays Visible.
            if (value == null || value.ToString().Length == 0)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
