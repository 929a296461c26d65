/*
 * Event data carrying the reason target validation failed, which Consts maps to a message.
 */
using System;

namespace WPFComponents.Services.USBDumper.Controller.EventsArgs
{
    internal class ValidationFailureEventArgs : EventArgs
    {
        internal ValidationFailure ValidationFailure { get; private set; }

        public ValidationFailureEventArgs(ValidationFailure validationStatus)
        {
            ValidationFailure = validationStatus;
        }
    }
}
