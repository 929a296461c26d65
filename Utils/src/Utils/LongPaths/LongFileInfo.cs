using System;
using System.IO;

namespace Utils.LongPaths
{
    /// <summary>
    /// Facts about a file at a path of any length, read when asked.
    /// </summary>
    public class LongFileInfo
    {
        private readonly FileInfo _info;

        public LongFileInfo(string path)
        {
            _info = new FileInfo(path);
        }

        public bool Exists
        {
            get { _info.Refresh(); return _info.Exists; }
        }

        public long Length
        {
            get { _info.Refresh(); return _info.Length; }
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
