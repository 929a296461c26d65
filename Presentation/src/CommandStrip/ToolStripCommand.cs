/*
 * Represents a toolbar button whose visibility, enabled and checked state come from a status that
 * is recomputed on construction and after every click. UpdateStatus applies the licensing and
 * viewer-mode checks first, then the optional evaluator delegate, and otherwise defaults to
 * Active. SetStatus turns that status into the ToolStripItem flags, moving onto the parent's
 * thread when required. The last applied status is cached, so the flags are only rewritten when
 * the status changes.
 */
using System.Drawing;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Presentation.Core;
using Services.Application;

namespace Presentation.CommandStrip
{
    public class ToolStripCommand : ToolStripButton, ICommandItem, IStatusUpdatable
    {
        /// <summary>
        /// Last status applied through SetStatus; UpdateStatus compares against it to skip
        /// redundant updates.
        /// </summary>
        private CommandItemStatus _currentStatus;
        private string _requiredFeatureName;
        private bool _availableInViewer;

        public ToolStripCommand(string text, Image image, CommandItemStatusEvaluatorDelegate statusEvaluator, 
            System.EventHandler onClick, string requiredFeatureName, bool availableInViewer)
            : base(text, image)
        {
            StatusEvaluator = statusEvaluator;
            _requiredFeatureName = requiredFeatureName;
            _availableInViewer = availableInViewer;
            // Shows only the image when one is given, and only the text otherwise.
            DisplayStyle = image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;

            if (onClick != null)
            {
                Click += onClick;
            }
            // Subscribed after onClick, so the status is re-evaluated once the command's own
            // handler has run.
            Click += (o, e) => UpdateStatus();

            UpdateStatus();
        }

        public CommandItemStatusEvaluatorDelegate StatusEvaluator { get; set; }

        public CommandItemStatus UpdateStatus()
        {
            CommandItemStatus status;

            // These checks win over the evaluator. For example, with a feature name the license
            // service rejects, the item is HiddenDisabled whatever StatusEvaluator would return.
            // The same happens when availableInViewer is false and IsUFEDReader is true.
            if ((!string.IsNullOrEmpty(_requiredFeatureName) &&
                 !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(_requiredFeatureName)) ||
                (!_availableInViewer && ServiceManager.Get<ApplicationService>().IsUFEDReader))
            {
                status = CommandItemStatus.HiddenDisabled;
            }
            else if (StatusEvaluator != null)
            {
                status = StatusEvaluator.Invoke(this);
            }
            else
            {
                status = CommandItemStatus.Active;
            }
            if (status != _currentStatus)
            {
                SetStatus(status);
                _currentStatus = status;
            }
            return _currentStatus;
        }

        private void SetStatus(CommandItemStatus status)
        {
            // When called off the strip's thread, it re-runs itself there through Invoke and stops
            // here. With no parent, it applies the flags directly.
            if (Parent != null && Parent.InvokeRequired)
            {
                Parent.Invoke(new System.Action(() => SetStatus(status)));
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
                // Only hides the item; Enabled and Checked keep their previous values.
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
