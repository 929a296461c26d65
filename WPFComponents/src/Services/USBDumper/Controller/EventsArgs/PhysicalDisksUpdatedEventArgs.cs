/*
 * Event data listing the physical disks found after a refresh. The array reference is stored as it
 * was passed in.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    // ReSharper disable once InconsistentNaming
    public class PhysicalDisksUpdatedEventArgs : EventArgs
    {
        // ReSharper disable once InconsistentNaming
        public USBDumperNS.DiskInformation[] DiskInformations  { get; private set; }
               
        public PhysicalDisksUpdatedEventArgs(USBDumperNS.DiskInformation[] diskInformations)
        {
            DiskInformations = diskInformations;
        }
    }
}
