using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Data.Core;
using Data.Tags;
using Plugins.Codecs;

namespace Logic.Services.Media.Codecs.GenericImage
{
    /// <summary>
    /// JPEG, PNG, BMP and GIF pictures through WPF's decoders: the picture, its thumbnail, and the
    /// metadata that the file views and reports read (the size, the camera, the capture time and
    /// the GPS position, with the labelled fields of CustomMetaData). A picture that does not
    /// decode gives no thumbnail and no metadata.
    /// </summary>
    [Codec("GenericImage", MediaTags.Image)]
    public class GenericImageCodec : IImageCodec
    {
        /// <summary>
        /// The EXIF entries read, under the names that the metadata fields look them up by.
        /// </summary>
        private static readonly Dictionary<string, string> ExifQueries = new Dictionary<string, string>
        {
            { "Make", "/app1/ifd/{ushort=271}" },
            { "Model", "/app1/ifd/{ushort=272}" },
            { "DateTimeOriginal", "/app1/ifd/exif/{ushort=36867}" },
            { "GPSLatitudeRef", "/app1/ifd/gps/{ushort=1}" },
            { "GPSLatitude", "/app1/ifd/gps/{ushort=2}" },
            { "GPSLongitudeRef", "/app1/ifd/gps/{ushort=3}" },
            { "GPSLongitude", "/app1/ifd/gps/{ushort=4}" },
        };

        public bool IsSupported(Stream data)
        {
            if (data == null || data.Length < 4)
                return false;

            var header = new byte[4];
            var position = data.Position;
            data.Position = 0;
            int read = data.Read(header, 0, header.Length);
            data.Position = position;

            return read == 4 && ((header[0] == 0xFF && header[1] == 0xD8 && header[2] == 0xFF)
                || (header[0] == 0x89 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
                || (header[0] == 'G' && header[1] == 'I' && header[2] == 'F' && header[3] == '8')
                || (header[0] == 'B' && header[1] == 'M'));
        }

        public BitmapSource GetImage(Stream data)
        {
            return Decode(data);
        }

        /// <summary>
        /// The picture scaled down to fit width by height, its proportions kept.
        /// </summary>
        public BitmapSource GetThumbnail(Stream data, int width, int height)
        {
            var frame = Decode(data);
            if (frame == null)
                return null;

            double scale = Math.Min(1.0, Math.Min((double)width / frame.PixelWidth, (double)height / frame.PixelHeight));
            var thumbnail = new TransformedBitmap(frame, new ScaleTransform(scale, scale));
            thumbnail.Freeze();
            return thumbnail;
        }

        public MetaData GetMetaData(Stream data)
        {
            var frame = Decode(data);
            if (frame == null)
                return null;

            var metaData = new MetaData();
            metaData.Add("Width", frame.PixelWidth.ToString(CultureInfo.InvariantCulture), MetaData.EXPORT_METADATA_GROUP_NAME);
            metaData.Add("Height", frame.PixelHeight.ToString(CultureInfo.InvariantCulture), MetaData.EXPORT_METADATA_GROUP_NAME);

            var exif = ReadExif(frame);
            foreach (var entry in exif)
            {
                metaData.Add(entry.Key, entry.Value, MetaData.EXPORT_METADATA_EXIF_GROUP_NAME);
            }
            foreach (var field in new CustomMetaData(exif).CustomFields)
            {
                metaData.Add(field);
            }
            return metaData;
        }

        private static BitmapFrame Decode(Stream data)
        {
            try
            {
                data.Position = 0;
                var frame = BitmapDecoder.Create(data, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
                frame.Freeze();
                return frame;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Texts as they are stored; GPS positions as "degrees,minutes,seconds". Entries the
        /// picture lacks, or whose format has no EXIF block (PNG, GIF, BMP), are left out.
        /// </summary>
        private static Dictionary<string, string> ReadExif(BitmapFrame frame)
        {
            var exif = new Dictionary<string, string>();
            BitmapMetadata metadata;
            try
            {
                metadata = frame.Metadata as BitmapMetadata;
            }
            catch (NotSupportedException)
            {
                return exif;
            }
            if (metadata == null)
                return exif;

            foreach (var query in ExifQueries)
            {
                object value;
                try
                {
                    value = metadata.GetQuery(query.Value);
                }
                catch (Exception)
                {
                    continue;
                }

                var rationals = value as ulong[];
                if (rationals != null)
                {
                    // Each EXIF rational is the numerator in the low 32 bits, the denominator in the high.
                    value = string.Join(",", rationals.Select(r => ((double)(uint)r / (uint)(r >> 32)).ToString(CultureInfo.InvariantCulture)));
                }
                if (value != null)
                {
                    exif[query.Key] = value.ToString().TrimEnd('\0');
                }
            }
            return exif;
        }
    }
}
