/*
 * Returns the runtime Type of a bound value, e.g. typeof(string) for a string and null for null;
 * converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WPFComponents.Utils.Converters
{
    public class ObjectToTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
