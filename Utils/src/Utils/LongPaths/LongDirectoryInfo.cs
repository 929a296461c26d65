using System;
using System.IO;

namespace Utils.LongPaths
{
    /// <summary>
    /// Facts about a directory at a path of any length, read when asked.
    /// </summary>
    public class LongDirectoryInfo
    {
        private readonly DirectoryInfo _info;

        public LongDirectoryInfo(string path)
        {
            _info = new DirectoryInfo(path);
        }

        public DateTime CreationTime
        {
            get { _info.Refresh(); return _info.CreationTime; }
        }

        public DateTime LastWriteTime
        {
            get { _info.Refresh(); return _info.LastWriteTime; }
        }
    }
}
