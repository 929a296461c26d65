using System.IO;

namespace Utils.LongPaths
{
    /// <summary>
    /// Path operations for paths of any length; they hand on to System.IO.Path.
    /// </summary>
    public static class LongPath
    {
        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
