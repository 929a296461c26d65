/*
 * Provides a single ReaderLicenseService through a lazily created singleton. The licensing and
 * update interfaces are answered with fixed values and not with any license data.
 */
using Zalvetor.Common.Services.Interfaces.Licensing;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace Services.Licensing
{
    /// <summary>
    /// License service for the reader-only edition. It reports no dongle and no academic license,
    /// and allows only "ImageCarving". Initialize, StartupDeviceMonitor and VerifyLicense do
    /// nothing. Members that throw NotImplementedException must not be reached in this edition.
    /// As the version update service it entitles the reader to no updates.
    /// </summary>
    public class ReaderLicenseService : ILicenseService, IVersionUpdateService
    {
        /// <summary>
        /// Lock object used only to guard the first creation of _instance.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private static ReaderLicenseService _instance;
        
        public static ReaderLicenseService Instance
        {
            get
            {
                // The outer check skips locking once the instance exists. The inner check stops
                // two threads that both saw null from creating two instances.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ReaderLicenseService();
                        }
                    }
                }
                return _instance;
            }
        }
        
        public DongleStatuses DongleStatus
        {
            get { return DongleStatuses.Absent; }
        }

        /// <summary>
        /// A private constructor leaves Instance as the only way to get the service.
        /// </summary>
        private ReaderLicenseService()
        {
        }

        public void Initialize(String licensingPath)
        {
        }

        public void StartupDeviceMonitor(IntPtr windowHandle)
        {
        }

        public Boolean IsFeatureAllowed(String feature)
        {
            // Exact, case-sensitive match. Null and every other name return false.
            if (feature == "ImageCarving")
            {
                return true;
            }
            return false;
        }

        public Boolean IsFeatureExpired(String featureName)
        {
            throw new NotImplementedException();
        }

        public Boolean IsAcademic
        {
            get { return false; }
        }

        public List<string> LicenseFeaturesNeededForFeature(string featureName)
        {
            throw new NotImplementedException();
        }

        public DateTime? GetFeatureExpirationDate(string featureName)
        {
            throw new NotImplementedException();
        }

        public void ShowDialogLicenseWindow(Form form)
        {
            throw new NotImplementedException();
        }

        public void ShowDialogLicenseWindow(Window window)
        {
            throw new NotImplementedException();
        }

        public void ShowDialogLicenseExpirationNotificationWindow(Window window)
        {
            throw new NotImplementedException();
        }

        public bool IsLicenseWindowOpen()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The listener is not stored, so registering has no effect.
        /// </summary>
        public void RegisterWeakEvent(IWeakEventListener listener)
        {
        }

        public void UnregisterWeakEvent(IWeakEventListener listener)
        {
            throw new NotImplementedException();
        }

        public Boolean VerifyResult { get { throw new NotImplementedException(); } }

        public Boolean NotifyLicenseExpiration { get { throw new NotImplementedException(); } }

        public void VerifyLicense()
        {
        }

        public String GetLicenseID()
        {
            // Empty string because no license is loaded.
            return String.Empty;
        }

        /// <summary>
        /// No license is loaded, so none entitles the reader to download updates.
        /// </summary>
        public Boolean IsLicenseValid
        {
            get { return false; }
        }
    }
}
