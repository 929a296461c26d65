/*
 * Event data identifying, by GUID, the project whose load failed.
 */
using System;

namespace Logic.Services.FileLoad
{
    public class FileLoadFailedEventArgs : EventArgs
    {
        public FileLoadFailedEventArgs(Guid projectGuid)
        {
            ProjectGuid = projectGuid;
        }

        public Guid ProjectGuid { get; private set; }
    }
}
