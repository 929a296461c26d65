/*
 * Type converter that turns a string or Uri into a UriImageInfo and any Stream into a
 * StreamImageInfo, for places where an ImageInfo value is expected.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
  public class ImageInfoConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || sourceType == typeof(Uri) || typeof(Stream).IsAssignableFrom(sourceType);
    }
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(ImageInfo) || destinationType == typeof(UriImageInfo) || destinationType == typeof(StreamImageInfo);
    }
    /// <summary>
    /// Checks run in the order string, Uri, Stream. Any other value, including null, yields null
    /// rather than an exception.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
        return new UriImageInfo((string)value);
      if (value is Uri)
        return new UriImageInfo((Uri)value);
      if (value is Stream)
        return new StreamImageInfo((Stream)value);
      return null;
    }
  }
}
