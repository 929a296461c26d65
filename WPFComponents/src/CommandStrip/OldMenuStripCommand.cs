using System;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using WPFComponents.Core;
using WPFComponents.Workspace;
using CommandManager = System.Windows.Input.CommandManager;
using KeyBinding = System.Windows.Input.KeyBinding;

namespace WPFComponents.CommandStrip
{
    using System.Windows.Forms;
    using global::Services.Logger;

    /// <summary>
    /// A single command item (menu item) to be used in a CommandStrip.
    /// A command strip item is triggered when being's clicked (the command associated with it is executed),
    /// and it's status (UI status - Enabled, Visible etc.) updated through a given status evaluator.
    /// </summary>
    internal class OldMenuStripCommand : ToolStripMenuItem, ICommandItem, IStatusUpdatable
    {
        /// <summary>
        /// the command status, which represents the command's (command item) visibility and other traits.
        /// </summary>
        readonly CommandItemStatusEvaluatorDelegate _statusEvaluator;

        /// <summary>
        /// the command's updated status
        /// </summary>
        CommandItemStatus _currentStatus;

        /// <summary>
        /// The command is available in viewer (true in default) or hidden (false) 
        /// </summary>
        readonly bool _availableInViewer;

        /// <summary>
        /// Licensed feature name for this command; null or empty means no licence check is made.
        /// </summary>
        readonly string _requiredFeatureName;

        /// <summary>
        /// Initializes a new instance of the <see cref="OldMenuStripCommand"/> class, given the command's internal name, 
        /// text, image, status evaluator and command (what occures when evenetr is triggered, i.e. the command has been clicked),
        /// and null for the rquired feature name and true for the showInViewer.
        /// </summary>
        /// <param name="internalName">Command item's internal name</param>
        /// <param name="text">Command item's text</param>
        /// <param name="image">Command item's image</param>
        /// <param name="statusEvaluator">the command item's status evaluation method</param>
        /// <param name="command">Event to be raised when the event is triggered (i.e. a command has been clicked)</param>
        public OldMenuStripCommand(string internalName, string text, System.Drawing.Image image, CommandItemStatusEvaluatorDelegate statusEvaluator, ICommand command)
            : this(internalName, text, image, statusEvaluator, command, null, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OldMenuStripCommand"/> class with text only.
        /// given the command's internal name, text, image, status evaluator and command 
        /// (what occures when the event is triggered, i.e. the command has been clicked), required feature name
        /// and a flawg that represent is the item should be avelilabe in the viewer application.
        /// </summary>
        /// <param name="internalName">Command item's internal name</param>
        /// <param name="text">Command item's text</param>
        /// <param name="image">Command item's image</param>
        /// <param name="statusEvaluator">the command item's status evaluation method</param>
        /// <param name="command">Event to be raised when the event is triggered (i.e. a command has been clicked)</param>
        /// <param name="requiredFeatureName">For licensing - command feature enagle name</param>
        /// <param name="availableInViewer">Show in viewer applcation (true) or hidden from the viewer (false)</param>
        public OldMenuStripCommand(string internalName, string text, System.Drawing.Image image, CommandItemStatusEvaluatorDelegate statusEvaluator, ICommand command, string requiredFeatureName, bool availableInViewer)
            : base(text, image)
        {
            InternalName = internalName;
            _requiredFeatureName = requiredFeatureName;
            _statusEvaluator = statusEvaluator;
            _availableInViewer = availableInViewer;

            //Hook the command execution to the onClick event.
            if (command != null)
                Click += (o, e) =>
                         {
                             // The command is logged before it runs, so the log entry exists even
                             // if Run throws.
                             ServiceLog.Info("Command: " + command.ToString());
                             command.Run();
                         };
            //Hook menu to the status evaluator to be performed once menu item is clicked.
            Click += (o, e) => UpdateStatus();
            // Initialize the status once of the menu item .
            UpdateStatus();
        }


        #region "ICommandItem" Members

        /// <summary>
        /// Gets the command name, i.e. the command's internal name, which is given once the command has been instantiated
        /// </summary>
        /// <value>internalName</value>
        public string InternalName { get; private set; }

        /// <summary>
        /// Updates the command's status
        /// </summary>
        /// <returns>The command's status</returns>
        public CommandItemStatus UpdateStatus()
        {
            // The default is Active, used when the item is neither blocked by licence or viewer
            // rules nor given an evaluator.
            var oldStatus = CommandItemStatus.Active;

            // && binds tighter than ||, so the item is hidden when a named feature is not
            // licensed, or when the item is not allowed in the viewer and the viewer edition is
            // running. The licence service is only called when a feature name is set.
            if (!string.IsNullOrEmpty(_requiredFeatureName) && !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(_requiredFeatureName) || (!_availableInViewer && WorkspaceManager.IsUFEDReader))
            {
                oldStatus = CommandItemStatus.HiddenDisabled;
            }
            else if (_statusEvaluator != null)
            {
                // The evaluator is never called for an item that licence or viewer rules have
                // already hidden.
                oldStatus = _statusEvaluator(this);
            }

            // The first call compares against the enum's default value, so if the first status
            // equals that default, SetStatus is never applied and the control keeps its
            // constructor state.
            if (oldStatus != _currentStatus)
            {
                SetStatus(oldStatus);
                // The cached status is only updated after SetStatus returns; when the call is
                // marshalled, that happens after the UI thread has applied it.
                _currentStatus = oldStatus;
            }
            return _currentStatus;
        }

        /// <summary>
        /// set the command item status
        /// </summary>
        /// <param name="status">the command item's new status</param>
        private void SetStatus(CommandItemStatus status)
        {
            // A control with no parent cannot report which thread owns it, so in that case the
            // state is set directly on the calling thread.
            if (Parent != null && Parent.InvokeRequired)
            {
                // Invoke is synchronous, so the calling thread waits until the UI thread has
                // applied the status.
                Parent.Invoke(new Action(() => SetStatus(status)));
                return;
            }

            switch (status)
            {
                case CommandItemStatus.Active:
                    this.Visible = true;
                    this.Enabled = true;
                    this.Checked = false;
                    break;

                case CommandItemStatus.ActiveSelected:
                    this.Visible = true;
                    this.Enabled = true;
                    this.Checked = true;
                    break;

                case CommandItemStatus.Disabled:
                    this.Visible = true;
                    this.Enabled = false;
                    this.Checked = false;
                    break;

                // Hidden changes only visibility; Enabled and Checked keep whatever values they
                // had before.
                case CommandItemStatus.Hidden:
                    this.Visible = false;
                    break;

                case CommandItemStatus.HiddenDisabled:
                    this.Visible = false;
                    this.Enabled = false;
                    break;
            }
        }
        #endregion
    }
}
