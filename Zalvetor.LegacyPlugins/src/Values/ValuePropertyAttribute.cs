/*
 * Attribute carrying a name and a path. A property may carry several of them.
 */
using System;

namespace Zalvetor.LegacyPlugins.Values
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public class ValuePropertyAttribute : Attribute
    {
        public string Name { get; set; }
        public string Path { get; set; }
    }
}
