using System;
using System.Globalization;
using System.Windows.Data;
using Common.Resources;

namespace WPFComponents.Utils.Converters
{
    /// <summary>
    /// Shows an enum value by its localized text, the resource "&lt;EnumType&gt;Enum&lt;Value&gt;";
    /// the plain value name when there is no such resource.
    /// </summary>
    public class EnumToStringConverter : IValueConverter
    {
        public static string ConvertToString(Enum value)
        {
            if (value == null)
                return null;

            string key = string.Format("{0}Enum{1}", value.GetType().Name, value);
            string text = ResourceService.GetString(key);
            return text == key ? value.ToString() : text;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValue = value as Enum;
            return enumValue == null ? value : ConvertToString(enumValue);
        }

        /// <summary>
        /// One-way converter: bindings using it must not write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
