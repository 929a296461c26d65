using System;
namespace WPFComponents.Services.USBDumper.Util
{
    /// <summary>
    /// Arguments passed to the Drive Detector's Detected event. 
    /// </summary>
    public class DriveDetectorEventArgs : EventArgs
    {
        /// <summary>
        /// If set to True in the delegate, the subsequent processing of this
        /// message is canceled.
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// The Drive that is reporting a change.
        /// </summary>
        public string Drive;

        /// <summary>
        /// Default constructor initializes the properties.
        /// </summary>
        public DriveDetectorEventArgs()
        {
            // Defaults leave processing uncanceled, the drive empty and HookQueryRemove off unless
            // a handler sets them.
            Cancel = false;
            Drive = "";
            HookQueryRemove = false;
        }

        public bool HookQueryRemove;
    }
}
