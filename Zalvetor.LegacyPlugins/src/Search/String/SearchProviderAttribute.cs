/*
 * Tags a class once, without inheritance, with a required name and category. Description is
 * optional and can only be set through its property.
 */
using System;

namespace Zalvetor.LegacyPlugins.Search.String
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class SearchProviderAttribute : Attribute
    {
        public SearchProviderAttribute(string name, string category)
        {
            Name = name;
            Category = category;
        }

        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
    }
}
