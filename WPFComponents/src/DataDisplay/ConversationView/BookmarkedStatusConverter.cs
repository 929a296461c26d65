/*
 * Turns a bookmarked flag into a star icon for bindings: a full star for true and an empty star
 * for false. It returns null for a null value or when the image cannot be created. Conversion is
 * one-way, since ConvertBack always returns null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace WPFComponents.DataDisplay.ConversationView
{
    public class BookmarkedStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // A non-null value that is not a bool throws here, outside the try block.
            bool bookmarked = (bool)value;
            try
            {
                BitmapImage bi = bookmarked ? new BitmapImage(new Uri("pack://application:,,,/WPFComponents;component/Resources/star_full_16.png", UriKind.Absolute)) :
                    new BitmapImage(new Uri("pack://application:,,,/WPFComponents;component/Resources/star_empty_16.png", UriKind.Absolute));  
                return bi;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
