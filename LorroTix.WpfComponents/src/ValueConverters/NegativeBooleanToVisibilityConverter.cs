/*
 * Converts between booleans and visibility in inverted form: true hides the element and false
 * shows it, with UseHidden choosing Hidden over Collapsed. Each direction hands off to the other
 * when asked for the opposite target type, so the converter works whichever way a binding runs.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LorroTix.WpfComponents.ValueConverters
{
    public class NegativeBooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// When true, a true value yields Hidden, which keeps the element's layout space, rather
        /// than Collapsed.
        /// </summary>
        public bool UseHidden { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A bool target means the binding runs the other way, so ConvertBack maps the
            // visibility. Its target is bool, so it does not call back here.
            if (targetType == typeof(bool))
                return ConvertBack(value, targetType, parameter, culture);
            bool boolValue = false;
            if (value is bool)
            {
                boolValue = (bool)value;
            }
            else if (value is bool?)
            {
                var nullable = (bool?) value;
                if (nullable.HasValue)
                    boolValue = nullable.Value;
                else
                    boolValue = false;
            }
            // Anything that is not a true bool, including null, shows the element.
            if (!boolValue)
                return Visibility.Visible;
            else
            {
                if (UseHidden)
                    return Visibility.Hidden;
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof (Visibility))
                return Convert(value, targetType, parameter, culture);
            // Hidden and Collapsed both give true; Visible or any value that is not a Visibility
            // gives false.
            if (value is Visibility && (Visibility) value != Visibility.Visible)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
