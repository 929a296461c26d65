// Stand-in for the USB disk dumper engine, written for this project from the calls the program's USB
// dumper makes: it has no device access, so it finds no physical disk and refuses to dump one.
using System;
using System.IO;

namespace USBDumperNS
{
    /// <summary>
    /// A physical disk as the engine lists it.
    /// </summary>
    public class DiskInformation
    {
        public DiskInformation(Guid guid, string name, ulong totalSizeInBytes)
        {
            Guid = guid;
            Name = name;
            TotalSizeInBytes = totalSizeInBytes;
        }

        public Guid Guid { get; private set; }

        public string Name { get; private set; }

        public ulong TotalSizeInBytes { get; private set; }
    }

    /// <summary>
    /// Told of each block written: the sector reached, the bytes written so far and the disk's size.
    /// </summary>
    public delegate void DumpProgressHandler(ulong currentSector, ulong bytesDumped, ulong totalBytes);

    public class DiskDumper
    {
        /// <summary>
        /// The physical disks attached now; the stand-in reaches no device, so there are none.
        /// </summary>
        public DiskInformation[] GetPhysicalDisks()
        {
            return new DiskInformation[0];
        }

        /// <summary>
        /// Copies the disk sector by sector into targetFile, telling progress of each block; returns
        /// false when stopped through stopRequested before the end. The stand-in lists no disk, so
        /// every disk is one that is not attached, and that throws.
        /// </summary>
        public bool Dump(Guid diskGuid, string targetFile, DumpProgressHandler progress, Func<bool> stopRequested)
        {
            throw new IOException(string.Format("Disk {0} is not attached.", diskGuid));
        }
    }
}
