/*
 * Shows OriginalSource as Source while the element is enabled, and a grayscale conversion of it on
 * a white color while disabled. Changes to either IsEnabled or OriginalSource go through
 * UpdateSource, so the shown image follows whichever changed last.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WPFComponents.Utils.Converters;
using WPFComponents.Controls;

namespace WPFComponents.Utils
{
    public class DisablingBitmap : Bitmap
    {
        public DisablingBitmap()
        {
            IsEnabledChanged += (sender, args) => UpdateSource();
        }

        public BitmapSource OriginalSource
        {
            get { return (BitmapSource)GetValue(OriginalSourceProperty); }
            set { SetValue(OriginalSourceProperty, value); }
        }

        public static readonly DependencyProperty OriginalSourceProperty =
            DependencyProperty.Register("OriginalSource", typeof(BitmapSource), typeof(DisablingBitmap),
            new PropertyMetadata(null, OnOriginalSourceChanged));

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            UpdateSource();
        }

        private static void OnOriginalSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((DisablingBitmap)obj).UpdateSource();
        }

        private void UpdateSource()
        {
            // With no original image there is nothing to show or convert, so Source is left as it
            // was.
            if (OriginalSource == null)
                return;

            // The grayscale image is rebuilt on each disable rather than cached.
            Source = IsEnabled ? OriginalSource : GrayscaleImageConverter.ConvertToGrayScale(OriginalSource, Colors.White);
        }
    }
}
