using System;

namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// Starts a date field at the moment the attribute is read.
    /// </summary>
    public class CurrentDateTimeAttribute : DefaultValueAttribute
    {
        public CurrentDateTimeAttribute()
            : base(DateTime.Now)
        {
        }
    }
}
