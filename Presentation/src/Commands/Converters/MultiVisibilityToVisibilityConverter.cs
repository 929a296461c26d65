using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Presentation.Commands.Converters
{
    /// <summary>
    /// Merges several Visibility values into one: visible if any of them is visible.
    /// </summary>
    internal class MultiVisibilityToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter implementation

        /// <summary>
        /// Convert Visibility property.
        /// </summary>
        /// <param name="values">Collection of values.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Untyped parameter.</param>
        /// <param name="culture">Culture parameter.</param>
        /// <returns>Visibility type.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null values array collapses the target instead of throwing.
            if (values == null)
            {
                return Visibility.Collapsed;
            }

            // Cast throws if any value is not a Visibility, for example an unset value from a
            // failed binding. Visibility.Hidden counts as not visible here.
            if(values.Cast<Visibility>().Any(value => value == Visibility.Visible))
            {
                return Visibility.Visible;
            }

            // An empty array also lands here, so no inputs means Collapsed.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="targetTypes">Target types.</param>
        /// <param name="parameter">Untyped parameter.</param>
        /// <param name="culture">Culture parameter.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
