/*
 * Adapts a TaskDialogNotification for the WPF LocalTaskDialog window and acts as the
 * ITaskDialogOperator handed to the notification's callback. The constructor copies content, main
 * instruction, details and icon into observable properties. Button presses, whether they come from
 * the view's ClickButtonCommand or from ClickButton, run through that command, which checks the
 * disabled-button set and then calls the callback. The dialog closes only when DialogResult is
 * set; the LocalTaskDialog code-behind turns that change notification into the window's own
 * DialogResult. Operator members that have no counterpart in this view return false or zero, or do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LorroTix.UI.Dialogs.TaskDialog;
using LorroTix.UI.Prism.InteractionNotifications;
using LorroTix.WpfComponents.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace LorroTix.UI.Prism.Dialogs.TaskDialog
{
    /// <summary>
    /// ViewModel for LocalTaskDialog.
    /// </summary>
    internal class LocalTaskDialogViewModel : NotifyPropertyChangedBase, ITaskDialogOperator
    {
        /// <summary>
        /// Ids of buttons switched off through EnableButton or EnableRadioButton; custom and radio
        /// ids share this one set, and CanExecuteClickButton rejects any id in it.
        /// </summary>
        private readonly HashSet<int> _disabledButtonIds = new HashSet<int>();
        private readonly DelegateCommand<int?> _clickButtonCommand;
        private readonly TaskDialogNotification _notification;
        private bool? _dialogResult;
        private string _content;
        private string _mainInstruction;
        private string _expandedText;

        public LocalTaskDialogViewModel(TaskDialogNotification notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            // The view's button bindings and ClickButton both go through this one command, so
            // disabling an id blocks both paths.
            _clickButtonCommand = new DelegateCommand<int?>(ExecuteClickButton, CanExecuteClickButton);

            // Only string content is carried over; any other Content object leaves _content null.
            // Details becomes the expandable text.
            _content = notification.Content as string;
            _mainInstruction = notification.MainInstruction;
            _notification = notification;
            _expandedText = notification.Details;
            Image = this.GetIcon(notification.Image);
        }

        /// <summary>
        /// MessageBoxImage gives Hand, Stop and Error one value, so any of them shows the error
        /// bitmap; the same holds for Asterisk/Information and Exclamation/Warning. Question and
        /// None give null.
        /// </summary>
        private BitmapSource GetIcon(MessageBoxImage icon)
        {
            switch (icon)
            {
                case MessageBoxImage.Hand:
                    return SystemImages.Error;
                case MessageBoxImage.Asterisk:
                    return SystemImages.Information;
                case MessageBoxImage.Exclamation:
                    return SystemImages.Warning;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Used by UpdateMainIcon; icons other than Error, Information and Warning yield null.
        /// </summary>
        private BitmapSource GetIcon(TaskDialogIcon icon)
        {
            switch (icon)
            {
                case TaskDialogIcon.Error:
                    return SystemImages.Error;
                case TaskDialogIcon.Information:
                    return SystemImages.Information;
                case TaskDialogIcon.Warning:
                    return SystemImages.Warning;
                default:
                    return null;
            }
        }

        public TaskDialogNotification Notification
        {
            get
            {
                return _notification;
            }
        }

        public DelegateCommand<int?> ClickButtonCommand
        {
            get
            {
                return _clickButtonCommand;
            }
        }

        private bool CanExecuteClickButton(int? buttonId)
        {
            // A null id is never executable; any other id runs unless EnableButton(id, false) has
            // put it in the disabled set.
            return buttonId != null && !_disabledButtonIds.Contains(buttonId.Value);
        }

        private void ExecuteClickButton(int? buttonId)
        {
            // Every press reaches the callback as ButtonClicked with the raw id, including radio
            // buttons routed through ClickRadioButton.
            var args = new TaskDialogNotificationArgs(TaskDialogNotificationType.ButtonClicked, buttonId.Value);
            try
            {
                // The callback returns true to keep the dialog open; false closes it. An unset
                // callback closes the dialog, and so does a callback that throws, as with the system dialog.
                if (_notification.Callback == null || !_notification.Callback(this, args, _notification.CallbackData))
                {
                    // The DialogResult setter skips equal values, so only the first close request
                    // raises the notification; a second true changes nothing.
                    this.DialogResult = true;
                }
            }
            catch
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DialogResult"/> property. This observable property 
        /// indicates how the dialog was closed, or <see langword="null"/> if the window is not closed yet.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                // Notifies only on a real change, e.g. null to true; true to true is silent, so
                // the view receives one close request.
                if ((bool?)_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged("DialogResult");
                }
            }
        }

        /// <summary>
        /// Content, MainInstruction and ExpandedText notify only when the value differs, so the Set
        /// and Update operator calls can refresh the shown text while the dialog is open.
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (_content != value)
                {
                    _content = value;
                    RaisePropertyChanged("Content");
                }
            }
        }

        public string MainInstruction
        {
            get
            {
                return _mainInstruction;
            }
            set
            {
                if (_mainInstruction != value)
                {
                    _mainInstruction = value;
                    RaisePropertyChanged("MainInstruction");
                }
            }
        }

        public string ExpandedText
        {
            get
            {
                return _expandedText;
            }
            set
            {
                if (_expandedText != value)
                {
                    _expandedText = value;
                    RaisePropertyChanged("ExpandedText");
                }
            }
        }

        public ImageSource Image { get; set; }

        #region ITaskDialogOperator Members

        /// <summary>
        /// Returns false for an id in the disabled set, without calling the callback; any other id
        /// is executed and returns true, even when the callback keeps the dialog open.
        /// </summary>
        public bool ClickButton(int buttonId)
        {
            if (_clickButtonCommand.CanExecute(buttonId))
            {
                _clickButtonCommand.Execute(buttonId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Radio buttons are handled as ordinary presses, so selecting one fires the callback and,
        /// unless the callback returns true, closes the dialog.
        /// </summary>
        public void ClickRadioButton(int buttonId)
        {
            this.ClickButton(buttonId);
        }

        public void ClickVerification(bool checkedState, bool setKeyboardFocusToCheckBox)
        {
        }


        /// <summary>
        /// HashSet Add and Remove ignore repeats, so enabling or disabling twice is harmless;
        /// RaiseCanExecuteChanged makes bound buttons query CanExecuteClickButton again.
        /// </summary>
        public void EnableButton(int buttonId, bool enable)
        {
            if (enable)
            {
                _disabledButtonIds.Remove(buttonId);
            }
            else
            {
                _disabledButtonIds.Add(buttonId);
            }
            _clickButtonCommand.RaiseCanExecuteChanged();
        }

        public void EnableRadioButton(int buttonId, bool enable)
        {
            this.EnableButton(buttonId, enable);
        }

        /// <summary>
        /// No native window backs this dialog, so the handle is always zero.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return IntPtr.Zero;
            }
        }

        public void SetButtonElevationRequiredState(int buttonId, bool elevationRequired)
        {
        }

        /// <summary>
        /// The Set methods report success after updating the observable property; SetFooter and the
        /// progress-bar setters return false or 0 and change nothing.
        /// </summary>
        public bool SetContent(string content)
        {
            this.Content = content;
            return true;
        }

        public bool SetExpandedInformation(string expandedInformation)
        {
            this.ExpandedText = expandedInformation;
            return true;
        }

        public bool SetFooter(string footer)
        {
            return false;
        }

        public bool SetMainInstruction(string mainInstruction)
        {
            this.MainInstruction = mainInstruction;
            return true;
        }

        public bool SetMarqueeProgressBar(bool marquee)
        {
            return false;
        }

        public void SetProgressBarMarquee(bool startMarquee, uint speed)
        {
        }

        public int SetProgressBarPosition(int newPosition)
        {
            return 0;
        }

        public bool SetProgressBarRange(short minRange, short maxRange)
        {
            return false;
        }

        public bool SetProgressBarState(ProgressBarState newState)
        {
            return false;
        }

        /// <summary>
        /// The Update variants call the matching Set method and discard its result.
        /// </summary>
        public void UpdateContent(string content)
        {
            this.SetContent(content);
        }

        public void UpdateExpandedInformation(string expandedInformation)
        {
            this.SetExpandedInformation(expandedInformation);
        }

        public void UpdateFooter(string footer)
        {
        }

        public void UpdateFooterIcon(TaskDialogIcon icon)
        {
        }

        /// <summary>
        /// An icon that GetIcon does not map sets Image to null.
        /// </summary>
        public void UpdateMainIcon(TaskDialogIcon icon)
        {
            this.Image = this.GetIcon(icon);
        }

        public void UpdateMainInstruction(string mainInstruction)
        {
            this.SetMainInstruction(mainInstruction);
        }
        #endregion
    }
}
