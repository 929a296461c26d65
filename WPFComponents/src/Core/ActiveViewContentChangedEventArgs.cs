using System;

namespace WPFComponents.Core
{
    /// <summary>
    /// Arguments of ActiveViewContentChangedDelegate.
    /// </summary>
    public class ActiveViewContentChangedEventArgs : EventArgs
    {
    }
}
