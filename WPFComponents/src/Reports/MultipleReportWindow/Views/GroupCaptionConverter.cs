/*
 * Builds a group caption from three bound values, a name, a count and a total, and falls back to
 * the bare name when either number is zero. Conversion is one-way only.
 */
using System;
using Common.Resources;
using System.Globalization;
using System.Windows.Data;

namespace WPFComponents.Reports.MultipleReportWindow.Views
{
    public class GroupCaptionConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values must arrive in the order string, int, int; a value of any other type, such as
            // an unset binding, makes a cast throw.
            var name = (string) values[0];
            var count = (int) values[1];
            var total = (int) values[2];
            if (string.IsNullOrEmpty(name))
                return "";
            // With a zero count or zero total only the name is shown, for example "Calls" rather
            // than a formatted caption.
            if (count == 0)
                return name;
            if (total == 0)
                return name;
            var template = ResourceService.GetString("MultipleReportGroupCaption");
            // The resource template receives the name as {0}, the count as {1} and the total as
            // {2}.
            return string.Format(template, name, count, total);

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
