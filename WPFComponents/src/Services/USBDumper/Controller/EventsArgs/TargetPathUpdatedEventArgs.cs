/*
 * Event data carrying the newly chosen target path for the dump.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    public class TargetPathUpdatedEventArgs : EventArgs
    {
        public string TargetPath { get; private set; }

        public TargetPathUpdatedEventArgs(string targetPath)
        {
            TargetPath = targetPath;
        }
    }
}
