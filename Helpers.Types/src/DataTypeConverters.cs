using System;
using System.ComponentModel;
using System.Globalization;

namespace Helpers.Types
{
    /// <summary>
    /// Turns a settings value into its string form (its ToString) and back, for settings files and
    /// property grids.
    /// </summary>
    public abstract class StringFormTypeConverter<T> : TypeConverter where T : class
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                return FromString(text);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        protected abstract T FromString(string text);
    }

    public class ImageDataTypeConverter : StringFormTypeConverter<ImageData>
    {
        protected override ImageData FromString(string text)
        {
            return new ImageData { Path = text };
        }
    }

    public class HtmlDataTypeConverter : StringFormTypeConverter<HtmlData>
    {
        protected override HtmlData FromString(string text)
        {
            return new HtmlData { Html = text };
        }
    }

    public class DefaultReportPathDataTypeConverter : StringFormTypeConverter<DefaultReportPathData>
    {
        protected override DefaultReportPathData FromString(string text)
        {
            return new DefaultReportPathData { Path = text };
        }
    }

    /// <summary>
    /// The string form is Name|RegularPath|BoldPath, where NULL stands for a missing part.
    /// </summary>
    public class FontDataTypeConverter : StringFormTypeConverter<FontData>
    {
        protected override FontData FromString(string text)
        {
            string[] parts = text.Split('|');
            return new FontData
            {
                Name = Part(parts, 0),
                FontRegularPath = Part(parts, 1),
                FontBoldPath = Part(parts, 2)
            };
        }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length && parts[index] != "NULL" ? parts[index] : null;
        }
    }
}
