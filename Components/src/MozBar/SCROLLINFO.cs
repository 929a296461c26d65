using System.Runtime.InteropServices;

namespace Components.MozBar {
    /// <summary>
    ///  This struct is used internally to interface with the win32
    ///  function SetScrollInfo 
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SCROLLINFO {
        /// <summary>
        /// Must hold the struct's byte size; fields are laid out in native order.
        /// </summary>
        public int cbSize ; 
        /// <summary>
        /// Flags choosing which of the following fields the native call reads or writes.
        /// </summary>
        public int fMask ; 
        public int nMin ; 
        public int nMax ; 
        public int nPage ; 
        public int nPos ; 
        public int nTrackPos ; 
    }
}
