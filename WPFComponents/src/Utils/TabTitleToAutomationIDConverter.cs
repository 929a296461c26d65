/*
 * One-way converter that turns a tab title into an automation id by cutting it just before the
 * character preceding its first opening parenthesis.
 */
using System;
using System.Windows.Data;

namespace WPFComponents.Utils
{
    public class TabTitleToAutomationIDConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var string_value = value as string;
            if (string.IsNullOrEmpty(string_value))
            {
                return string.Empty;
            }
            // For example, in "Calls (12)" the "(" is at 6, giving index 5 and the result "Calls".
            // With no "(", or one at position 0 or 1, the index is at most 0 and the title is
            // returned unchanged.
            var index = string_value.IndexOf("(") - 1;
            if (index <= 0)
            {
                return string_value;
            }
            return string_value.Substring(0, index);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
