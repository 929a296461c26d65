/*
 * Event data for starting a dump, carrying the chosen USB dump type, which is set once in the
 * constructor.
 */
using System;

namespace Presentation.Services.USBDumper.Controller.EventsArgs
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
