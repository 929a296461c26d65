/*
 * Exposes a WPF window's Win32 handle as IWin32Window for WinForms APIs; the handle is read once,
 * at construction.
 */
using System;
namespace WPFComponents.Utils
{
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(System.Windows.Window wpfWindow)
        {
            Handle = new System.Windows.Interop.WindowInteropHelper(wpfWindow).Handle;
        }
        public IntPtr Handle { get; private set; }
    }
}
