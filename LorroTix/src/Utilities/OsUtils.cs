using System;

namespace LorroTix.Utilities
{
    public static class OsUtils
    {
        /// <summary>
        /// Windows 8 reports itself as version 6.2.
        /// </summary>
        public static readonly Version Windows8MinVersion = new Version(6, 2);
    }
}
