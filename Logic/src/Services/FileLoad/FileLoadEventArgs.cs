/*
 * Event data carrying the project state created for a file load.
 */
using System;
using Data;

namespace Logic.Services.FileLoad
{
    public class FileLoadEventArgs : EventArgs
    {
        public FileLoadEventArgs(ProjectState projectState)
        {
            ProjectState = projectState;
        }

        public ProjectState ProjectState { get; private set; }
    }
}
