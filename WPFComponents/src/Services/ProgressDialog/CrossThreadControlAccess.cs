using System;
using System.Windows.Forms;

namespace WPFComponents.Services.ProgressDialog
{
    /// <summary>
    /// Text of a WinForms control read and written from any thread: the progress dialog is
    /// updated by the worker that reports progress, and the access is passed to the control's
    /// thread when needed.
    /// </summary>
    internal static class CrossThreadControlAccess
    {
        public static string SafeText(this Control control)
        {
            if (control.InvokeRequired)
            {
                return (string)control.Invoke(new Func<Control, string>(SafeText), control);
            }
            return control.Text;
        }

        /// <summary>
        /// A control already disposed (the dialog was closed while the worker ran on) is left
        /// alone.
        /// </summary>
        public static void SafeText(this Control control, string text)
        {
            if (control.IsDisposed)
                return;
            if (control.InvokeRequired)
            {
                try
                {
                    control.Invoke(new Action<Control, string>(SafeText), control, text);
                }
                catch (ObjectDisposedException)
                {
                }
                return;
            }
            control.Text = text;
        }
    }
}
