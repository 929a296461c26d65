/*
 * Converter that joins a control's validation errors into one message, with each ErrorContent's
 * ToString on its own line.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;

namespace WPFComponents.Utils.Converters
{
    public class ErrorsToMessageConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var errorMessageBuilder = new StringBuilder();

            var errors = value as ReadOnlyCollection<ValidationError>;

            if (errors != null)
            {
                // Errors without content are skipped. Any value that is not a
                // ReadOnlyCollection<ValidationError>, including null, produces an empty string.
                foreach (var error in errors.Where(e => e.ErrorContent != null))
                {
                    errorMessageBuilder.AppendLine(error.ErrorContent.ToString());
                }
            }

            // AppendLine leaves a trailing newline after the last message; for example, two errors
            // give "A\r\nB\r\n".
            return errorMessageBuilder.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
