using System.Globalization;

namespace Common.Utils
{
    public static class FileUtilities
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB" };

        /// <summary>
        /// A byte count in the largest binary unit (1 KB = 1024 bytes) that keeps the number at 1
        /// or more, with up to two decimals: 512 gives "512 bytes", 1536 gives "1.5 KB" and
        /// 10485760 gives "10 MB". Negative counts are shown as bytes.
        /// </summary>
        public static string FormatByteSize(long bytes)
        {
            if (bytes < 1024)
            {
                return bytes.ToString(CultureInfo.CurrentCulture) + " " + Units[0];
            }

            double value = bytes;
            int unit = 0;
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return value.ToString("0.##", CultureInfo.CurrentCulture) + " " + Units[unit];
        }
    }
}
