/*
 * Strips listed punctuation and spaces from a string, e.g. "Save As..." becomes "SaveAs", and
 * returns an empty string for null, empty or non-string values.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WPFComponents.Utils
{
    public class ToAutomaticIdStringConverter : IValueConverter
    {
        /// <summary>
        /// Splitting on these characters and rejoining with nothing drops them, while letters,
        /// digits and unlisted characters pass through.
        /// </summary>
        readonly char[] _badChars = new[] { '&', '(', ')', '!', '@', '$', '%', '^', '*', ',', '.', '/', '<', '-', '>', ';', ':', ' ' };
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string replacedString = value as string;
            if (String.IsNullOrEmpty(replacedString))
            {
                return string.Empty;
            }

            //  Remove all bad characters from the given string.
            string formattedString = string.Join("", replacedString.Split(_badChars));

            return formattedString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
