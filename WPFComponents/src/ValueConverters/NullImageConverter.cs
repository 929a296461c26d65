/*
 * One-way converter that turns null into DependencyProperty.UnsetValue, so the binding falls back
 * to its FallbackValue or the target's default instead of receiving null; all other values pass
 * through.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WPFComponents.ValueConverters
{
    public class NullImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
