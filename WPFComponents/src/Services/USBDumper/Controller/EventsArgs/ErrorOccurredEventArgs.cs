/*
 * Event data that reports an error to listeners as a message string.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{       
    public class ErrorOccurredEventArgs : EventArgs
    {
        public string Error { get; private set; }
        public ErrorOccurredEventArgs(string error)
        {
            Error = error;
        }
    }
}
