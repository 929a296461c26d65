using System.Windows;
using System.Windows.Controls;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using WPFComponents.Workspace;

namespace WPFComponents.CommandStrip
{
    /// <summary>
    /// represent a menu separator inside a menu. allow the user to specify if the separator is available for the user given the appication.
    /// </summary>
    internal class UpdatableMenuSeparator : Separator, IStatusUpdatable
    {
        /// <summary>
        /// Reperesrt if the separator should be hidden during the update or shown and allowed to be viewed by the user.
        /// </summary>
        private readonly string _requiredFeatureName;

        /// <summary>
        /// Reperesrt if the separator should be hidden during the update or shown given the application.
        /// </summary>
        private readonly bool _availableInViewer;

        /// <summary>
        /// Initializes a new instance of the WPFComponents.CommandStrip.UpdatableMenuSeparator class
        /// </summary>
        public UpdatableMenuSeparator(string requiredFeatureName, bool availableInViewer)
        {
            // Unlike the tool strip separator, this constructor does not call UpdateStatus, so the
            // separator stays visible until a caller runs UpdateStatus.
            _requiredFeatureName = requiredFeatureName;
            _availableInViewer = availableInViewer;
        }

        /// <summary>
        /// Updates the status of the separator
        /// </summary>
        /// <returns>the separator status</returns>
        public CommandItemStatus UpdateStatus()
        {
            // Update the separator visibility depending on if it 
            if (!string.IsNullOrEmpty(_requiredFeatureName) && !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(_requiredFeatureName) || (!_availableInViewer && WorkspaceManager.IsUFEDReader))
            {
                // Hidden still takes up layout space in WPF; Collapsed would remove the gap.
                Visibility = Visibility.Hidden;
                // A blocked separator reports Hidden rather than HiddenDisabled, since it has no
                // enabled state to change.
                return CommandItemStatus.Hidden;
            }
            Visibility = Visibility.Visible;
            return CommandItemStatus.Active;
        }
    }
}
