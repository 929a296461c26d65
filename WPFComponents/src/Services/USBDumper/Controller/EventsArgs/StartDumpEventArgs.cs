/*
 * Event data for a request to start a dump. It carries the selected dump type.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    public class StartDumpEventArgs : EventArgs
    {
        public StartDumpEventArgs(USBDumpTypes selectedUSBDumpType)
        {
            SelectedUSBDumpType = selectedUSBDumpType;
        }

        public USBDumpTypes SelectedUSBDumpType { get; private set; }
    }
}
