/*
 * Turns an enum value into a PNG image loaded from the WPFComponents assembly resources. The
 * converter parameter names the folder, and the enum type name joined to the value name makes the
 * file name. Null input gives null, non-enum input throws, and a failed load gives a frozen 1x1
 * transparent bitmap. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFComponents.Utils
{
    public class EnumImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            Type enumType = value.GetType();
            // The parameter must be a string or null; any other type makes this cast throw before
            // the try block. A null folder becomes an empty path segment.
            string folderName = (string)parameter;

            if (false == enumType.IsEnum)
            {
                throw new ArgumentException("Use this converter for Enum values only!");
            }
            try
            {
                return new BitmapImage(new Uri(string.Format("pack://application:,,,/WPFComponents;component/{0}/{1}{2}.png", folderName, enumType.Name, value.ToString())));
            }
            catch (Exception)
            {
                // On failure a blank transparent bitmap is returned, so the binding shows nothing
                // instead of throwing.
                BitmapSource source = BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
                // Freezing makes the fallback bitmap read-only, so it can also be used from
                // threads other than the one that made it.
                source.Freeze();
                return source;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
