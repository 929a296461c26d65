using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WPFComponents.Services.USBDumper.Util
{
    /// <summary>
    /// Tells when a drive (a USB disk, a memory card) is plugged in or taken out: a hidden window
    /// receives the system's device-change broadcasts and raises DeviceArrived or DeviceRemoved
    /// with the drive's root, e.g. "E:\".
    /// </summary>
    public class DriveDetector : NativeWindow, IDisposable
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 0x00000002;

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
            public short dbcv_flags;
        }

        public DriveDetector()
        {
            // A hidden top-level window: only such windows get the broadcasts.
            CreateHandle(new CreateParams { Caption = string.Empty });
        }

        public event DriveDetectorEventHandler DeviceArrived;

        public event DriveDetectorEventHandler DeviceRemoved;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE && m.LParam != IntPtr.Zero)
            {
                var eventKind = m.WParam.ToInt32();
                if (eventKind == DBT_DEVICEARRIVAL || eventKind == DBT_DEVICEREMOVECOMPLETE)
                {
                    var deviceType = Marshal.ReadInt32(m.LParam, 4);
                    if (deviceType == DBT_DEVTYP_VOLUME)
                    {
                        var volume = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_VOLUME));
                        var handler = eventKind == DBT_DEVICEARRIVAL ? DeviceArrived : DeviceRemoved;
                        if (handler != null)
                        {
                            handler(this, new DriveDetectorEventArgs { Drive = GetDriveRoot(volume.dbcv_unitmask) });
                        }
                    }
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// The root of the lowest drive in the mask: bit 0 is A:, bit 1 is B:, ...
        /// </summary>
        private static string GetDriveRoot(int unitMask)
        {
            for (var bit = 0; bit < 26; bit++)
            {
                if ((unitMask & (1 << bit)) != 0)
                {
                    return (char)('A' + bit) + @":\";
                }
            }
            return string.Empty;
        }

        public void Dispose()
        {
            DestroyHandle();
        }
    }
}
