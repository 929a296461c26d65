/*
 * Event data carrying the USB dumper state that a change moved to, fixed at construction.
 */
using System;

namespace Presentation.Services.USBDumper.Controller.EventsArgs
{
    internal class DumpStateChangedEventArgs : EventArgs
    {
        public DumpStateChangedEventArgs(USBDumperState state)
        {
            State = state;
        }
        internal USBDumperState State { get; private set; }
    }
}
