/*
 * Turns a MemoryRange, used as the image stream, into a BitmapImage; any other value, null
 * included, gives null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Data.Memory;
using Services.Logger;

namespace WPFComponents.Utils.Converters
{
    public class StreamToImageConvertor : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            MemoryRange range = value as MemoryRange;

            if (range != null)
            {
                var result = new BitmapImage();
                try
                {
                    // Rewinds to the start so decoding reads the whole range even if it was read
                    // before.
                    range.seek(0);
                    result.BeginInit();
                    result.StreamSource = range;
                    result.EndInit();
                }
                catch (Exception ex)
                {
                    // A failed load returns null after logging, so the binding shows no image
                    // instead of a partly initialised bitmap.
                    result = null;
                    ServiceLog.Error(ex);
                }
                return result;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
