/*
 * Joins bound values into one string with a configurable separator; converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LorroTix.WpfComponents.ValueConverters
{
    public class ListToStringMultiConverter : IMultiValueConverter
    {
        public ListToStringMultiConverter()
        {
            // Empty means "use the culture's list separator"; set ListSeparator to null for no
            // separator at all.
            ListSeparator = string.Empty;
        }

        public string ListSeparator { get; set; }

        public object Convert(object[] values, Type targetType, 
            object parameter, CultureInfo culture)
        {
            // For any target type other than string, the values array is returned unchanged.
            if (targetType != typeof (string))
                return values;
            if (values == null)
                return string.Empty;
            string encodedSeparator = ListSeparator;
            // Example: with the default empty ListSeparator and a culture whose list separator is
            // ",", the values 1 and 2 give "1,2".
            if (encodedSeparator == string.Empty)
                encodedSeparator = culture.TextInfo.ListSeparator;
            else if (encodedSeparator == null)
                encodedSeparator = string.Empty;
            // string.Join calls ToString on each value and writes null entries as empty text.
            return string.Join(encodedSeparator, values);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
