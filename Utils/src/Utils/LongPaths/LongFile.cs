using System.IO;

namespace Utils.LongPaths
{
    /// <summary>
    /// File operations for paths of any length. The runtime here takes long paths as they are,
    /// so these hand on to System.IO.
    /// </summary>
    public static class LongFile
    {
        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public static FileStream OpenRead(string path)
        {
            return File.OpenRead(path);
        }
    }
}
