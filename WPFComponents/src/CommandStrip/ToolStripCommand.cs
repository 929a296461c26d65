using System;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using WPFComponents.Core;
using WPFComponents.Workspace;
using Image = System.Drawing.Image;
using CommandManager = System.Windows.Input.CommandManager;
using KeyBinding = System.Windows.Input.KeyBinding;

namespace WPFComponents.CommandStrip
{
    /// <summary>
    /// represent a single command button inside the toolstrip
    /// </summary>
    public class ToolStripCommand : ToolStripButton, ICommandItem, IStatusUpdatable
    {
        /// <summary>
        /// the command status, which represents the command's (command item) visibility and other traits.
        /// </summary>
        public CommandItemStatusEvaluatorDelegate StatusEvaluator { get; set; }

        /// <summary>
        /// the command's updated status
        /// </summary>
        CommandItemStatus _currentStatus;

        private string _requiredFeatureName;

        /// <summary>
        /// The command is available in viewer (true in default) or hidden (false) 
        /// </summary>
        private bool _availableInViewer;

        /// <summary>
        /// A button that runs the command when clicked, with no licence feature required and
        /// available in the viewer.
        /// </summary>
        public ToolStripCommand(string text, Image image, CommandItemStatusEvaluatorDelegate statusEvaluator, ICommand command)
            : this(text, image, statusEvaluator, command == null ? null : new EventHandler((o, e) => command.Run()), null, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the WPFComponents.CommandStrip.ToolStripCommand class
        /// </summary>
        /// <param name="text">the text of the new command button</param>
        /// <param name="image">the image of the new command button</param>
        /// <param name="statusEvaluator">the status evaluator of the new command button</param>
        /// <param name="onClick">the on-click event of the new command button</param>
        public ToolStripCommand(string text, Image image, CommandItemStatusEvaluatorDelegate statusEvaluator, EventHandler onClick, string requiredFeatureName, bool availableInViewer)
            : base(text, image)
        {
            // The evaluator is a public property, so it can be replaced after construction; the
            // new one only takes effect on the next UpdateStatus call.
            StatusEvaluator = statusEvaluator;
            _requiredFeatureName = requiredFeatureName;
            _availableInViewer = availableInViewer;
            // Text only is shown when there is no image; otherwise both image and text are shown.
            DisplayStyle = (image != null)
                               ? ToolStripItemDisplayStyle.ImageAndText
                               : ToolStripItemDisplayStyle.Text;
            if (onClick != null)
            {
                Click += onClick;
            }
            // This handler is added after the caller's handler, so the status is re-evaluated
            // after the click action has run.
            Click += (o, e) => UpdateStatus();
            UpdateStatus();
        }

        /// <summary>
        /// update the toolstrip command button's status
        /// </summary>
        /// <returns>the command item's status</returns>
        public CommandItemStatus UpdateStatus()
        {
            CommandItemStatus newStatus;

            // Operator precedence: the item is hidden either when its named feature is missing
            // from the licence, or when it is not available in the viewer edition and that edition
            // is running.
            if (!string.IsNullOrEmpty(_requiredFeatureName) && !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(_requiredFeatureName) || (!_availableInViewer && WorkspaceManager.IsUFEDReader))
            {
                newStatus = CommandItemStatus.HiddenDisabled;
            }
            else if (StatusEvaluator != null)
            {
                newStatus = StatusEvaluator(this);
            }
            else
            {
                newStatus = CommandItemStatus.Active;
            }

            // The first call compares against the enum's default value; if the first status equals
            // that default, SetStatus is skipped.
            if (newStatus != _currentStatus)
            {
                SetStatus(newStatus);
                _currentStatus = newStatus;
            }
            return _currentStatus;
        }

        /// <summary>
        /// set the toolstrip command button status
        /// </summary>
        /// <param name="status">the command button's status</param>
        private void SetStatus(CommandItemStatus status)
        {
            // With no parent there is no control to marshal through, so the state is set on the
            // current thread.
            if (Parent != null && Parent.InvokeRequired)
            {
                Parent.Invoke(new Action(() => SetStatus(status)));
                return;
            }

            switch (status)
            {
                case CommandItemStatus.Active:
                    Visible = true;
                    Enabled = true;
                    Checked = false;
                    break;

                case CommandItemStatus.ActiveSelected:
                    Visible = true;
                    Enabled = true;
                    Checked = true;
                    break;

                case CommandItemStatus.Disabled:
                    Visible = true;
                    Enabled = false;
                    Checked = false;
                    break;

                case CommandItemStatus.Hidden:
                    Visible = false;
                    break;

                case CommandItemStatus.HiddenDisabled:
                    Visible = false;
                    Enabled = false;
                    break;
            }
        }
    }
}
