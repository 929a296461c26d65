/*
 * Sets up the iOS extraction command for physical extraction with no extra arguments, and makes it
 * executable only when the license service allows the physical extraction feature.
 */
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace Presentation.Workspace.Command
{
    using Zalvetor.Common.Services.Infrastructure;
    using WPFComponents.iOS;

    public class iOSPhysicalExtractionCommand : iOSExtractionCommand
    {
        // License Service
        private ILicenseService _licenseService;
		
        #region C'TOR
        public iOSPhysicalExtractionCommand()
        {
             // Resolved once at construction and kept in the field, so each CanExecute call
             // queries the same service instance.
             _licenseService = ServiceManager.Get<ILicenseService>();
        }
        #endregion

        protected override string Args
        {
            get
            {
                return string.Empty;
            }
        }

        protected override iOSExtractionTypes iOSType
        {
            get
            {
                return iOSExtractionTypes.Physical;
            }
        }

        #region ICommand Members
        public override bool CanExecute(object parameter)
        {
            // The command is disabled whenever the license does not allow the
            // "iOSPhysicalExtractionApp" feature, whatever parameter is passed.
            return _licenseService.IsFeatureAllowed("iOSPhysicalExtractionApp");
        }
        #endregion
    }
}
