/*
 * Shows or hides a tool strip separator according to a licensed feature and the application's
 * IsUFEDReader flag, both read through ServiceManager. The constructor stores the two conditions
 * and evaluates them once, and later UpdateStatus calls evaluate them again.
 */
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Services.Application;


namespace Presentation.CommandStrip
{
    /// <summary>
    /// A tool strip separator whose visibility is updated according to licensing and the application mode.
    /// </summary>
    class UpdatableToolStripSeparator : ToolStripSeparator, IStatusUpdatable
    {
        #region Fields

        /// <summary>
        /// Null or empty means no license check is made.
        /// </summary>
        private readonly string _requiredFeatureName;
        private readonly bool _availableInViewer;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public UpdatableToolStripSeparator(string requiredFeatureName, bool availableInViewer)
        {
            _requiredFeatureName = requiredFeatureName;
            _availableInViewer = availableInViewer;
            // Visibility is evaluated at construction, so the separator starts in the right state
            // before any outside status update.
            UpdateStatus();
        }

        #endregion

        #region Implementation of IStatusUpdatable

        public CommandItemStatus UpdateStatus()
        {
            // && binds tighter than ||, so the separator hides when a named feature is not
            // allowed, or when it is not available in the viewer and IsUFEDReader is true.
            if (!string.IsNullOrEmpty(_requiredFeatureName) &&
                !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(_requiredFeatureName) ||
                !_availableInViewer && ServiceManager.Get<ApplicationService>().IsUFEDReader)
            {
                Visible = false;
                return CommandItemStatus.Hidden;
            }

            // Visible is set on both paths, so a separator hidden earlier shows again once the
            // conditions clear.
            Visible = true;
            return CommandItemStatus.Active;
        }

        #endregion
    }
}
