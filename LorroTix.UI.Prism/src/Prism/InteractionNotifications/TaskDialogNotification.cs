/*
 * Holds the settings for a task dialog, layered on the detailed message-box notification: common
 * and custom buttons, radio buttons, footer, verification box and a callback.
 * LocalTaskDialogViewModel reads Content, MainInstruction, Details, Image and Callback from it. It
 * calls Callback with CallbackData on each button press.
 */
using System.Collections.Generic;
using LorroTix.UI.Prism.Interaction;
using LorroTix.UI.Dialogs.TaskDialog;
using System.Windows;
using System.Threading;

namespace LorroTix.UI.Prism.InteractionNotifications
{
    public class TaskDialogNotification : DetailedMessageBoxNotification
    {
        private List<TaskDialogButtonInfo> _customButtons;
        private List<TaskDialogButtonInfo> _radioButtons;
        private bool _useCommandLinks;

        public TaskDialogNotification(object content, string title, MessageBoxImage icon)
            : this(content, title, icon, TaskDialogCommonButtons.None)
        {
        }

        public TaskDialogNotification(object content, string title, MessageBoxImage icon, TaskDialogCommonButtons buttons)
            : base(content, title, null, icon, MessageBoxButton.OK, MessageBoxResult.None, null)
        {
            CommonButtons = buttons;
            ShowShieldIcon = false;
            EnableHyperlinks = true;
            // Reading direction follows the UI culture of the constructing thread at the time of
            // creation; a later culture change does not update it.
            IsRightToLeft = Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;
            PositionRelativeToOwner = true;
        }

        public bool ShowShieldIcon { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        public List<TaskDialogButtonInfo> CustomButtons
        {
            // The list is created on first read, so callers can add buttons straight away;
            // assigning null makes the next read create a fresh empty list.
            get
            {
                if (_customButtons == null)
                {
                    _customButtons = new List<TaskDialogButtonInfo>();
                }
                return _customButtons;
            }
            set
            {
                _customButtons = value;
            }
        }

        public List<TaskDialogButtonInfo> RadioButtons
        {
            get
            {
                if (_radioButtons == null)
                {
                    _radioButtons = new List<TaskDialogButtonInfo>();
                }
                return _radioButtons;
            }
            set
            {
                _radioButtons = value;
            }
        }

        public string MainInstruction { get; set; }

        public string ExpandDetailsLabel { get; set; }

        public string CollapseDetailsLabel { get; set; }

        public int DefaultButtonId { get; set; }

        public int DefaultRadioButtonId { get; set; }

        public bool NoDefaultRadioButton { get; set; }

        /// <summary>
        /// Reports false whenever there are no custom buttons, whatever was set; a stored true
        /// takes effect once a custom button is added.
        /// </summary>
        public bool UseCommandLinks
        {
            get
            {
                if (_customButtons == null || _customButtons.Count == 0)
                {
                    return false;
                }
                return _useCommandLinks;
            }
            set
            {
                _useCommandLinks = value;
            }
        }

        public bool HideCommandLinkIcons { get; set; }

        public bool CanBeMinimized { get; set; }

        public string VerificationText { get; set; }

        public bool VerificationChecked { get; set; }

        public string FooterText { get; set; }

        public bool IsFooterExpanded { get; set; }

        public TaskDialogIcon FooterIcon { get; set; }

        public bool EnableHyperlinks { get; set; }

        /// <summary>
        /// Called with the operator, the event args and CallbackData; LocalTaskDialogViewModel
        /// decides from its return value whether the dialog closes.
        /// </summary>
        public TaskDialogCallback Callback { get; set; }

        public object CallbackData { get; set; }

        public bool UseCallbackTimer { get; set; }

        public TaskDialogResult TaskDialogResult { get; set; }

        public bool AllowDialogCancellation { get; set; }

        public uint DialogWidth { get; set; }

        public bool IsRightToLeft { get; set; }

        public bool PositionRelativeToOwner { get; set; }
    }
}
