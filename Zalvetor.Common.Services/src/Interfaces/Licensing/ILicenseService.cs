using System.Collections.Generic;
using System.Windows;

namespace Zalvetor.Common.Services.Interfaces.Licensing
{
    /// <summary>
    /// The licence the program runs under: which features it allows, their expiry, and the
    /// licence window.
    /// </summary>
    public interface ILicenseService
    {
        bool IsFeatureAllowed(string feature);

        bool IsFeatureExpired(string featureName);

        /// <summary>
        /// The licence features that a feature needs, for telling the user.
        /// </summary>
        List<string> LicenseFeaturesNeededForFeature(string featureName);

        bool IsLicenseWindowOpen();

        /// <summary>
        /// Registers a listener for licence changes without keeping it alive.
        /// </summary>
        void RegisterWeakEvent(IWeakEventListener listener);

        void VerifyLicense();

        string GetLicenseID();
    }
}
