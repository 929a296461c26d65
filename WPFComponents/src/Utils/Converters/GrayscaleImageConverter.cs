using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFComponents.Utils.Converters
{
    /// <summary>
    /// Grey copies of pictures, e.g. for a disabled button: each pixel's brightness, tinted with a
    /// given colour (white gives plain grey), with the pixel's transparency kept.
    /// </summary>
    public class GrayscaleImageConverter
    {
        public static BitmapSource ConvertToGrayScale(BitmapSource source, Color tint)
        {
            if (source == null)
            {
                return null;
            }

            var bgra = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            var stride = bgra.PixelWidth * 4;
            var pixels = new byte[stride * bgra.PixelHeight];
            bgra.CopyPixels(pixels, stride, 0);

            for (var i = 0; i < pixels.Length; i += 4)
            {
                // Luma of the blue, green and red channels (ITU-R BT.601 weights).
                var gray = (pixels[i] * 114 + pixels[i + 1] * 587 + pixels[i + 2] * 299) / 1000;
                pixels[i] = (byte)(gray * tint.B / 255);
                pixels[i + 1] = (byte)(gray * tint.G / 255);
                pixels[i + 2] = (byte)(gray * tint.R / 255);
            }

            var result = BitmapSource.Create(bgra.PixelWidth, bgra.PixelHeight, source.DpiX, source.DpiY,
                                             PixelFormats.Bgra32, null, pixels, stride);
            result.Freeze();
            return result;
        }
    }
}
