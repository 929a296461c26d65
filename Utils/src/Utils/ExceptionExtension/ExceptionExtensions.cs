using System;
using System.IO;

namespace Utils.ExceptionExtension
{
    public static class ExceptionExtensions
    {
        // Win32 ERROR_HANDLE_DISK_FULL and ERROR_DISK_FULL as HRESULTs, as set on the IOException
        // for a full disk.
        private const int HandleDiskFullHResult = unchecked((int)0x80070027);
        private const int DiskFullHResult = unchecked((int)0x80070070);

        /// <summary>
        /// True when the exception, or one it wraps, is an IOException for a full disk.
        /// </summary>
        public static bool IsNotEnoughSpace(this Exception exception)
        {
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (e is IOException && (e.HResult == HandleDiskFullHResult || e.HResult == DiskFullHResult))
                    return true;
            }
            return false;
        }
    }
}
