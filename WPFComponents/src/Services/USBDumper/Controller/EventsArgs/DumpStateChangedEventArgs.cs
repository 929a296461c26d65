/*
 * Event data for a change of dumper state. It carries the new USBDumperState value.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    // ReSharper disable once InconsistentNaming
    internal class DumpStateChangedEventArgs : EventArgs
    {
        internal USBDumperState State { get; private set; }

        public DumpStateChangedEventArgs(USBDumperState state)
        {
            State = state;
        }
    }
}
