using System;

namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// Applies a DateTimeFormat to a date field; written [DateTimeFormat(...)] on the member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DateTimeFormatAttribute : Attribute
    {
        public DateTimeFormatAttribute(DateTimeFormat format)
        {
            Format = format;
        }

        public DateTimeFormat Format { get; set; }
    }
}
