/*
 * Declares the native Win32 DLLVERSIONINFO layout as five sequential ints for interop calls.
 */
using System.Runtime.InteropServices;

namespace Components.MozBar {
    [StructLayout(LayoutKind.Sequential)]
       public struct DLLVERSIONINFO {
        /// <summary>
        /// Win32 expects the struct's byte size here: 20 for five ints.
        /// </summary>
        public int cbSize; 
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformID;
    } 
}
