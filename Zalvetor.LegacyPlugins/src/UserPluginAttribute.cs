using System;

namespace Zalvetor.LegacyPlugins
{
    /// <summary>
    /// Names a plugin class of this assembly and says who wrote it and when; Date is written in
    /// DateFormat.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class UserPluginAttribute : Attribute
    {
        public UserPluginAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string Author { get; set; }
        public string Version { get; set; }
        public string Date { get; set; }
        public string DateFormat { get; set; }
    }
}
