/*
 * Marker attribute with no data, allowed once per field or property and not inherited.
 */
using System;

namespace Zalvetor.LegacyPlugins.Search.String
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class SearchConfigurationInstanceAttribute : Attribute
    {
        public SearchConfigurationInstanceAttribute()
        {
        }
    }
}
