using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BitmapUtils
{
    /// <summary>
    /// Pictures for display and for thumbnails: a copy at 96 dpi, so WPF shows one image pixel
    /// per screen unit, and a copy scaled down to fit a square, written with a given encoder.
    /// </summary>
    public static class ThumbCreator
    {
        private const double ScreenDpi = 96;

        /// <summary>
        /// The same pixels at 96 dpi; a picture already at 96 dpi (or none) is returned as is.
        /// </summary>
        public static BitmapSource Create96DpiSource(BitmapSource source)
        {
            if (source == null || (Math.Abs(source.DpiX - ScreenDpi) < 0.01 && Math.Abs(source.DpiY - ScreenDpi) < 0.01))
            {
                return source;
            }

            var stride = (source.PixelWidth * source.Format.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * source.PixelHeight];
            source.CopyPixels(pixels, stride, 0);

            var result = BitmapSource.Create(source.PixelWidth, source.PixelHeight, ScreenDpi, ScreenDpi,
                                             source.Format, source.Palette, pixels, stride);
            result.Freeze();
            return result;
        }

        /// <summary>
        /// Scales the picture down so that neither side is longer than maxSize (a smaller picture
        /// keeps its size) and writes it to path with a TEncoder.
        /// </summary>
        public static void ResizeAndSave<TEncoder>(BitmapSource source, string path, int maxSize) where TEncoder : BitmapEncoder, new()
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            BitmapSource picture = Create96DpiSource(source);
            var longest = Math.Max(picture.PixelWidth, picture.PixelHeight);
            if (longest > maxSize)
            {
                var scale = (double)maxSize / longest;
                picture = new TransformedBitmap(picture, new ScaleTransform(scale, scale));
            }

            var encoder = new TEncoder();
            encoder.Frames.Add(BitmapFrame.Create(picture));
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                encoder.Save(stream);
            }
        }
    }
}
