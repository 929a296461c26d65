using System;
using System.ComponentModel;
using System.Globalization;

namespace Utils.Types
{
    /// <summary>
    /// Reads and writes a stamp in the ISO form that reports store: "yyyy-MM-ddTHH:mm:ss+02:00" for
    /// a stamp with a known offset, the same without the offset otherwise.
    /// </summary>
    public class TimeStampConverter : TypeConverter
    {
        private const string WithOffset = "yyyy'-'MM'-'dd'T'HH':'mm':'sszzz";
        private const string WithoutOffset = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            DateTimeOffset withOffset;
            if (DateTimeOffset.TryParseExact(text.Trim(), WithOffset, CultureInfo.InvariantCulture, DateTimeStyles.None, out withOffset))
            {
                return new TimeStamp(withOffset);
            }
            return new TimeStamp(DateTime.ParseExact(text.Trim(), WithoutOffset, CultureInfo.InvariantCulture), false);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            TimeStamp stamp = value as TimeStamp;
            if (destinationType == typeof(string) && stamp != null)
            {
                return stamp.Value.ToString(stamp.Format == TimeStamp.ValueFormat.FullDate ? WithOffset : WithoutOffset, CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
