/*
 * A class-level attribute that holds four strings (type, device, full name and dump name), set
 * once through the constructor. AllowMultiple and Inherited let a class carry several instances
 * and pass them on to subclasses.
 */
using System;

namespace Logic.Services.FileLoad.Loaders.Binary
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    class FileLoaderMetaDataAttribute : Attribute
    {
        public string Type { get; private set; }
        public string Device { get; private set; }
        public string FullName { get; private set; }
        public string DumpName { get; private set; }

        public FileLoaderMetaDataAttribute(string type, string device, string fullName, string dumpName)
        {
            Type = type;
            Device = device;
            FullName = fullName;
            DumpName = dumpName;
        }
    }
}
