using System;
using System.ComponentModel;
using System.Globalization;
using Common.Resources;

namespace WPFComponents.ImageTable.AdvancedSearch.Converters
{
    /// <summary>
    /// Shows a AttachmentsSearchMode by its localized "EnumAttachmentsSearchMode&lt;value&gt;" text.
    /// </summary>
    public class AttachmentsSearchModeToStringConverter : EnumConverter
    {
        public AttachmentsSearchModeToStringConverter()
            : base(typeof(AttachmentsSearchMode))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is AttachmentsSearchMode)
            {
                return ResourceService.GetString("EnumAttachmentsSearchMode" + (AttachmentsSearchMode)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
