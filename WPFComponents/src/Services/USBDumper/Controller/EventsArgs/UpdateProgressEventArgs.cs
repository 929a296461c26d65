/*
 * Event data for dump progress: the current sector, bytes read so far and total bytes.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    public class UpdateProgressEventArgs : EventArgs
    {
        public ulong CurrentSector { get; private set; }
        public ulong TotalBytesDownloaded { get; private set; }
        public ulong TotalBytes { get; private set; }
        /// <summary>
        /// The percentage is computed in float and truncated by the cast: 50 of 200 bytes gives
        /// 0.25 * 100 = 25.
        /// </summary>
        public int Percentage { get { return (int)(((float)TotalBytesDownloaded / (float)TotalBytes) * 100.0); } }

        public UpdateProgressEventArgs(ulong currentSector, ulong totalBytesDownloaded, ulong totalBytes)
        {
            CurrentSector = currentSector;
            TotalBytesDownloaded = totalBytesDownloaded;
            TotalBytes = totalBytes;
        }
    }
}
