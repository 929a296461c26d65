using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using WPFComponents.Workspace;

namespace WPFComponents.CommandStrip
{
    /// <summary>
    /// represent a toolstrip separator inside a toolstip. allow the user to specify if the separator is available for the user given the appication.
    /// </summary>
    internal class UpdatableToolStripSeparator : ToolStripSeparator, IStatusUpdatable 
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
        /// Initializes a new instance of the WPFComponents.CommandStrip.UpdateableToolStripSeparator class
        /// </summary>
        public UpdatableToolStripSeparator(string requiredFeatureName, bool availableInViewer)
        {
            _requiredFeatureName = requiredFeatureName;
            _availableInViewer = availableInViewer;
            // The status is evaluated right away, so a blocked separator is never shown before the
            // first UpdateAll.
            UpdateStatus();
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
                // Only visibility changes here; a separator has nothing to enable or disable.
                Visible = false;
                return CommandItemStatus.Hidden;
            }
            Visible = true;
            return CommandItemStatus.Active;
        }
    }
}
