/*
 * Marks a field or property as a stored setting, with an optional default value; it may be applied
 * once per member.
 */
using System;

namespace Services.Configuration
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class PropertySettingsAttribute : Attribute // Field, Property only
    {
        public PropertySettingsAttribute(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public PropertySettingsAttribute()
        {
            
        }

        public object DefaultValue { get; set; }
    }
}
