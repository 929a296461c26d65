using System;
using System.Windows;

namespace Common.Licensing.License
{
    /// <summary>
    /// Runs an action on every licence event it is registered for; the licence service holds it
    /// weakly, so its owner must keep it.
    /// </summary>
    public class LicenseWeakEventListener : IWeakEventListener
    {
        private readonly Action _onLicenseChanged;

        public LicenseWeakEventListener(Action onLicenseChanged)
        {
            if (onLicenseChanged == null)
            {
                throw new ArgumentNullException("onLicenseChanged");
            }
            _onLicenseChanged = onLicenseChanged;
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            _onLicenseChanged();
            return true;
        }
    }
}
