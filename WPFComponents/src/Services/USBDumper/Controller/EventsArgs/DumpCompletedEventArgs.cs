/*
 * Event data for a finished dump. It carries the path of the dump file that was written.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    // ReSharper disable once InconsistentNaming
    public class DumpCompletedEventArgs : EventArgs
    {
        public string UFDFilePath { get; private set; }

        public DumpCompletedEventArgs(string ufdFilePath)
        {
            UFDFilePath = ufdFilePath;
        }
    }
}
