using System;
using System.Globalization;

namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// A fixed starting date, written as text in the given format and read with the invariant
    /// culture.
    /// </summary>
    public class DefaultDateTimeAttribute : DefaultValueAttribute
    {
        public DefaultDateTimeAttribute(string dateTime, string format)
            : base(DateTime.ParseExact(dateTime, format, CultureInfo.InvariantCulture))
        {
        }
    }
}
