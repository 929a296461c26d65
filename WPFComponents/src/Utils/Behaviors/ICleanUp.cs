/*
 * A CleanUp contract, and a variant adding a BeforeCleanup event.
 */
using System;

namespace WPFComponents.Utils.Behaviors
{
    public interface ICleanUp
    {
        void CleanUp();
    }

    public interface INotifyCleanUp : ICleanUp
    {
        event EventHandler BeforeCleanup;
    }
}
