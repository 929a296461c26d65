using System.IO;

namespace Utils.LongPaths
{
    /// <summary>
    /// Directory operations for paths of any length; they hand on to System.IO.Directory.
    /// </summary>
    public static class LongDirectory
    {
        public static bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Full paths of the files directly in path.
        /// </summary>
        public static string[] GetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        /// <summary>
        /// Full paths of the directories directly in path.
        /// </summary>
        public static string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        public static void Delete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }
    }
}
