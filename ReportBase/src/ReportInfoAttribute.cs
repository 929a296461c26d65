using System;

namespace ReportBase
{
    /// <summary>
    /// Names a report kind. DirectoryName ("html", "pdf", "ufdr", ...) tells the kinds apart and names
    /// the folder a report of this kind is written to. Two attributes with equal values are equal,
    /// so one can serve as a dictionary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ReportInfoAttribute : Attribute
    {
        public ReportInfoAttribute(string directoryName)
            : this(directoryName, directoryName)
        {
        }

        public ReportInfoAttribute(string name, string directoryName)
        {
            Name = name;
            DirectoryName = directoryName;
            IsVisible = true;
        }

        public string Name { get; private set; }

        public string DirectoryName { get; private set; }

        public string Description { get; set; }

        public bool IsVisible { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
