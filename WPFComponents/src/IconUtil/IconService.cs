using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IconUtil
{
    /// <summary>
    /// Pictures of devices: the file named after the device in the DeviceImages folder beside the
    /// program (.png, .jpg or .bmp), or the generic phone picture when there is none. Pictures are
    /// read once and kept.
    /// </summary>
    public static class IconService
    {
        private const int GenericPhoneSize = 48;
        private static readonly string[] Extensions = { ".png", ".jpg", ".bmp" };
        private static readonly Dictionary<string, BitmapSource> Cache = new Dictionary<string, BitmapSource>(StringComparer.OrdinalIgnoreCase);
        private static BitmapSource _genericPhoneSource;

        /// <summary>
        /// Folder that holds the device pictures.
        /// </summary>
        public static string DeviceImagesFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceImages"); }
        }

        /// <summary>
        /// The picture shown for a device without its own; a blank placeholder.
        /// </summary>
        public static BitmapSource GenericPhoneSource
        {
            get
            {
                if (_genericPhoneSource == null)
                {
                    var stride = GenericPhoneSize * 4;
                    var blank = BitmapSource.Create(GenericPhoneSize, GenericPhoneSize, 96, 96, PixelFormats.Bgra32, null,
                                                    new byte[stride * GenericPhoneSize], stride);
                    blank.Freeze();
                    _genericPhoneSource = blank;
                }
                return _genericPhoneSource;
            }
        }

        public static BitmapSource GetDeviceImageSource(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return GenericPhoneSource;
            }

            lock (Cache)
            {
                BitmapSource source;
                if (!Cache.TryGetValue(deviceName, out source))
                {
                    source = LoadDeviceImage(deviceName) ?? GenericPhoneSource;
                    Cache[deviceName] = source;
                }
                return source;
            }
        }

        private static BitmapSource LoadDeviceImage(string deviceName)
        {
            var fileName = deviceName;
            foreach (var invalid in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(invalid, '_');
            }

            foreach (var extension in Extensions)
            {
                var path = Path.Combine(DeviceImagesFolder, fileName + extension);
                if (!File.Exists(path))
                {
                    continue;
                }

                var image = new BitmapImage();
                image.BeginInit();
                // Read at once, so the file is not kept open.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            return null;
        }
    }
}
