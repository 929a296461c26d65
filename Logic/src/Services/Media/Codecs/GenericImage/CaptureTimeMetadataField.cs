using System;
using System.Collections.Generic;
using System.Globalization;
using Data.Core;
using Common.Resources;

namespace Logic.Services.Media.Codecs.GenericImage
{
    /// <summary>
    /// The time a picture was taken: EXIF's "DateTimeOriginal", written as "yyyy:MM:dd HH:mm:ss".
    /// </summary>
    public class CaptureTimeMetadataField : ICustomMetaDataField
    {
        private const string DateTimeOriginalKey = "DateTimeOriginal";
        private const string ExifDateTimeFormat = "yyyy:MM:dd HH:mm:ss";

        public bool TryGetMetadata(IDictionary<string, string> source, out MetaDataField metadata)
        {
            string value;
            DateTime captureTime;
            if (!source.TryGetValue(DateTimeOriginalKey, out value) || !TryParse(value, out captureTime))
            {
                metadata = null;
                return false;
            }

            string key = ResourceService.GetString("EXIFCaptureTime");
            metadata = new MetaDataField(key, captureTime.ToString(CultureInfo.CurrentCulture), CustomMetaData.GroupName);
            return true;
        }

        /// <summary>
        /// False when the metadata has no capture time or it is not a valid EXIF date and time.
        /// </summary>
        public static bool TryGetCaptureTime(MetaData source, out DateTime captureTime)
        {
            return TryParse(source[DateTimeOriginalKey], out captureTime);
        }

        private static bool TryParse(string value, out DateTime captureTime)
        {
            captureTime = default(DateTime);
            return value != null && DateTime.TryParseExact(value.Trim().TrimEnd('\0'), ExifDateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out captureTime);
        }
    }
}
