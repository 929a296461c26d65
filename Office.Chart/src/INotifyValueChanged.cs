using System;

namespace Office.Chart
{
    /// <summary>
    /// Notifies the implementers when Value is changed.
    /// </summary>
	internal interface INotifyValueChanged
	{
        /// <summary>
        /// Is fired when a new Value is set on the implementer
        /// </summary>
        event EventHandler ValueChanged;
	}
}
