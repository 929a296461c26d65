/*
 * Event data carrying one target path, set in the constructor and read-only afterwards.
 */
using System;

namespace Presentation.Services.USBDumper.Controller.EventsArgs
{
    public class TargetPathUpdatedEventArgs : EventArgs
    {
        public TargetPathUpdatedEventArgs(string targetPath) { TargetPath = targetPath; }
        
        public string TargetPath { get; private set; }
    }
}
