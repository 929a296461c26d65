using System;

namespace WPFComponents.Services.USBDumper.View
{
    /// <summary>
    /// A disk as the dumper's disk list shows it: the text of the list entry and the disk's id.
    /// </summary>
    internal class DisplayableDiskInformation
    {
        private readonly string _displayString;

        public DisplayableDiskInformation(string displayString, Guid guid)
        {
            _displayString = displayString;
            Guid = guid;
        }

        public Guid Guid { get; private set; }

        public override string ToString()
        {
            return _displayString;
        }
    }
}
