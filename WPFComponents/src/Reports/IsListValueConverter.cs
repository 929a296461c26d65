/*
 * Converts between bool and int: true becomes 1 and false becomes 0. Going back, only 1 gives
 * true, so 0, 2 or -1 all give false.
 */
using System;
using System.Windows.Data;

namespace WPFComponents.Reports
{
    class IsListValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value == 1 ? true : false;
        }
    }
}
