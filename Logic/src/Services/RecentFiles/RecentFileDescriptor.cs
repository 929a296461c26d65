/*
 * Immutable record of a recent file's name, path, loader Guid and last-open time. The values are
 * set only through the constructor.
 */
using System;

namespace Logic.Services.RecentFiles
{
    public class RecentFileDescriptor
    {
        public RecentFileDescriptor(string name, string path, Guid loaderGuid, DateTime lastOpenTime)
        {
            Name = name;
            Path = path;
            LoaderGuid = loaderGuid;
            LastOpenTime = lastOpenTime;
        }

        public string Name{ get; private set; }
        public string Path { get; private set; }
        public Guid LoaderGuid { get; private set; }
        public DateTime LastOpenTime { get; private set; }
    }
}
