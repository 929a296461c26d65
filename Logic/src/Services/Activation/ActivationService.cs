using System;
using Common.Resources;
using Services.Messages;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace Logic.Services.Activation
{
    /// <summary>
    /// Licence activation as the menus see it: "Show license details" calls
    /// ShowLicenseWindowAction. An edition with its own licence window puts that window here when
    /// it starts; until then the licence the program runs under is shown in a message box. The
    /// reader never calls it (its command cannot run in reader mode).
    /// </summary>
    public static class ActivationService
    {
        private static Action _showLicenseWindowAction = ShowLicenseDetails;

        /// <summary>
        /// Never null: setting null brings back the message-box default.
        /// </summary>
        public static Action ShowLicenseWindowAction
        {
            get { return _showLicenseWindowAction; }
            set { _showLicenseWindowAction = value ?? ShowLicenseDetails; }
        }

        /// <summary>
        /// The licence ID of the registered licence service, or "no valid licence" when there is
        /// no service or it has no ID.
        /// </summary>
        public static string GetLicenseDetails()
        {
            string licenseId = null;
            var licenseService = ServiceManager.Get<ILicenseService>();
            if (licenseService != null)
            {
                try
                {
                    licenseId = licenseService.GetLicenseID();
                }
                catch (NotImplementedException)
                {
                    // An edition without licence IDs (the reader) has nothing to show.
                }
            }

            if (string.IsNullOrEmpty(licenseId))
            {
                return ResourceService.GetString("NoValidLicenseFound");
            }
            return string.Format("{0}: {1}", ResourceService.GetString("ClientWorkspaceDefaultMenuStripLicense"), licenseId);
        }

        private static void ShowLicenseDetails()
        {
            MessageService.Show(GetLicenseDetails(),
                                ResourceService.GetString("ClientWorkspaceDefaultMenuStripShowLicenseDetails"),
                                MessageInput.Ok, MessageType.Information);
        }
    }
}
