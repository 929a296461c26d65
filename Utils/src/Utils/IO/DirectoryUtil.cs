using System;
using System.IO;
using System.Reflection;

namespace Utils.IO
{
    public static class DirectoryUtil
    {
        /// <summary>
        /// Makes the folder of the program's entry assembly the current directory, so relative
        /// paths find the files installed beside it. Without an entry assembly (e.g. when hosted)
        /// the application base folder is used.
        /// </summary>
        public static void SetCurrentDirectoryToAssemblyPath()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            string folder = entry != null && !string.IsNullOrEmpty(entry.Location)
                ? Path.GetDirectoryName(entry.Location)
                : AppDomain.CurrentDomain.BaseDirectory;
            Environment.CurrentDirectory = folder;
        }
    }
}
