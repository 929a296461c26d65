/*
 * Extends the detailed-message-box action so that a TaskDialogNotification context shows a task
 * dialog, and passes every other context to the base action. When the platform reports TaskDialog
 * support, the notification's settings are mapped onto the native TaskDialog and shown against an
 * owner handle. When support is missing, or the native entry point is not found, a WPF
 * LocalTaskDialog bound to a LocalTaskDialogViewModel is shown instead. For that WPF dialog this
 * class drives the notification's callback itself: DialogCreated before showing, DialogLoaded from
 * the Loaded handler, and, when UseCallbackTimer is set, Timer notifications every 200 ms. Those
 * ticks come from a threading timer held in one instance field and disposed when the dialog
 * closes.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using LorroTix.UI.Dialogs.TaskDialog;
using LorroTix.UI.WindowsInterop.TaskDialog;
using LorroTix.UI.Prism.Dialogs.TaskDialog;

namespace LorroTix.UI.Prism.TriggerActions
{
    /// <summary>
    /// A trigger action that shows a detailed message box containing all info needed for a TaskDialog.
    /// In Windows Vista/7 that it uses the TaskDialog from the OS and on WinXP it will sut a
    /// similar dialog for use.
    /// </summary>
    public class ShowTaskDialogAction : ShowDetailedMessageBoxAction
    {
        #region Supporting classes

        /// <summary>
        /// Contains information to be used when a timer call back is given.
        /// </summary>
        private class TimerData
        {
            #region Constructor

            /// <summary>
            /// Bundles everything the timer tick needs into the single state object that
            /// System.Threading.Timer hands to its callback.
            /// </summary>
            public TimerData(ITaskDialogOperator dialogOperator, TaskDialogCallback callback, Object callbackObject, DateTime firstTimerTime)
            {
                this.DialogOperator = dialogOperator;
                this.Callback = callback;
                this.CallbackObject = callbackObject;
                // FirstTimerTime is the baseline for the elapsed milliseconds reported on each
                // tick, and it is moved forward whenever the callback asks for a reset.
                this.FirstTimerTime = firstTimerTime;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the dialog operator that can be used to post messages to the Task Dialog.
            /// </summary>
            public ITaskDialogOperator DialogOperator { get; private set; }

            /// <summary>
            /// Gets the callback that is called when various notifications are raised.
            /// </summary>
            public TaskDialogCallback Callback { get; private set; }

            /// <summary>
            /// Gets the object that is passed to the message handler when a notfication is raised.
            /// </summary>
            public Object CallbackObject { get; private set; }

            /// <summary>
            /// Gets or sets the time when the time called back was first created. This is required
            /// as part of the timerdata as the tiem is reset once again.
            /// </summary>
            public DateTime FirstTimerTime { get; set; }

            #endregion
        }

        #endregion

        #region Member vairables

        /// <summary>
        /// Created in dialog_Loaded and disposed and nulled in dialog_Closed; this one field holds
        /// the timer of the dialog currently shown.
        /// </summary>
        private Timer _dialogTimer = null;

        #endregion

        protected override void Invoke(object parameter)
        {
            Action callback;
            InteractionRequestedEventArgs args = parameter as InteractionRequestedEventArgs;

            if (args != null)
            {
                LorroTix.UI.Prism.InteractionNotifications.TaskDialogNotification taskDialogNotification;

                callback = args.Callback;

                if (args.Context is LorroTix.UI.Prism.InteractionNotifications.TaskDialogNotification)
                {
                    taskDialogNotification = (LorroTix.UI.Prism.InteractionNotifications.TaskDialogNotification)args.Context;

                    this.ShowTaskDialog(taskDialogNotification);
                }
                else
                {
                    // Returns immediately, so for non-task-dialog contexts the callback below is
                    // not invoked by this method.
                    base.Invoke(args);
                    return;
                }

                // Runs after ShowTaskDialog returns, which is after the modal dialog has closed.
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Show a task dialog using the operating system task dialog in Windows Vista and later
        /// OR with a task dialog created for use.
        /// </summary>
        /// <param name="taskDialogNotification"></param>
        private void ShowTaskDialog(LorroTix.UI.Prism.InteractionNotifications.TaskDialogNotification taskDialogNotification)
        {
            // The callback check runs before any dialog is chosen, so it applies even when the
            // native dialog would be used.
            if (taskDialogNotification.CustomButtons.Count > 0 ||
                taskDialogNotification.RadioButtons.Count > 0)
            {
                if (taskDialogNotification.Callback == null)
                {
                    throw new InvalidOperationException("Since this method can run on Windows XP, a callback must be provided.");
                }
            }

            Window owner;
            IntPtr ownerPtr;

            owner = Window.GetWindow(this.AssociatedObject);
            ownerPtr = IntPtr.Zero;

            // When the element is not inside a WPF Window, the handle of its hosting HwndSource,
            // if any, becomes the owner instead; otherwise the owner stays IntPtr.Zero.
            if (owner == null)
            {
                if (PresentationSource.FromDependencyObject(this.AssociatedObject) is HwndSource)
                {
                    ownerPtr = ((HwndSource)PresentationSource.FromDependencyObject(this.AssociatedObject)).Handle;
                }
            }

            if (TaskDialog.IsPlatformSupported)
            {
                TaskDialogButton[] customButtons;
                
                TaskDialog taskDialog = new TaskDialog();
                taskDialog.IsCancellable = taskDialogNotification.AllowDialogCancellation;
                // The shield setting overrides Image, and GetIcon maps only three image values, so
                // for example Question yields no icon.
                taskDialog.MainIcon = taskDialogNotification.ShowShieldIcon ? TaskDialogIcon.Shield : GetIcon(taskDialogNotification.Image);
                taskDialog.CommonButtons = taskDialogNotification.CommonButtons;
                customButtons = this.ConvertButtons(taskDialogNotification.CustomButtons);
                taskDialog.Buttons = customButtons;
                taskDialog.Title = taskDialogNotification.Title;
                taskDialog.MainInstruction = taskDialogNotification.MainInstruction;
                // The cast with as means non-string Content reaches the native dialog as null.
                taskDialog.Content = taskDialogNotification.Content as string;
                taskDialog.ExpandedInformation = taskDialogNotification.Details;
                taskDialog.IsExpandedByDefault = taskDialogNotification.DetailsExpanded;
                taskDialog.CollapsedControlText = taskDialogNotification.ExpandDetailsLabel;
                taskDialog.ExpandedControlText = taskDialogNotification.CollapseDetailsLabel;
                taskDialog.RadioButtons = this.ConvertButtons(taskDialogNotification.RadioButtons);
                taskDialog.DefaultButton = taskDialogNotification.DefaultButtonId;
                taskDialog.DefaultRadioButton = taskDialogNotification.DefaultRadioButtonId;
                taskDialog.NoDefaultRadioButton = taskDialogNotification.NoDefaultRadioButton;
                this.SetCommandLinks(taskDialog, taskDialogNotification.UseCommandLinks, taskDialogNotification.HideCommandLinkIcons);
                taskDialog.IsRightToLeft = taskDialogNotification.IsRightToLeft;
                taskDialog.CanBeMinimized = taskDialogNotification.CanBeMinimized;
                taskDialog.VerificationText = taskDialogNotification.VerificationText;
                taskDialog.VerificationFlagChecked = taskDialogNotification.VerificationChecked;
                taskDialog.Footer = taskDialogNotification.FooterText;
                taskDialog.ExpandFooterArea = taskDialogNotification.IsFooterExpanded;
                taskDialog.FooterIcon = taskDialogNotification.FooterIcon;
                taskDialog.EnableHyperlinks = taskDialogNotification.EnableHyperlinks;
                // The native dialog invokes this callback itself, whereas the WPF fallback raises
                // the same notifications manually.
                taskDialog.Callback = taskDialogNotification.Callback;
                taskDialog.CallbackData = taskDialogNotification.CallbackData;
                taskDialog.CallbackTimer = taskDialogNotification.UseCallbackTimer;
                taskDialog.Width = taskDialogNotification.DialogWidth;
                taskDialog.PositionRelativeToWindow = taskDialogNotification.PositionRelativeToOwner;

                // This is reached only when a WPF Window was found, because the HwndSource case
                // has already filled ownerPtr.
                if (ownerPtr == IntPtr.Zero && owner != null)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(owner);
                    ownerPtr = wih.Handle;
                }

                try
                {
                    // Only TaskDialogResult is set on this path; the MessageBoxResult Result
                    // property is left unchanged.
                    taskDialogNotification.TaskDialogResult = taskDialog.Show(ownerPtr);
                }
                catch (EntryPointNotFoundException)
                {
                    // Falls back to the WPF dialog when the native function cannot be found even
                    // though the platform check passed.
                    this.ShowLocalTaskDialog(taskDialogNotification, owner, ownerPtr);
                }
            }
            else
            {
                this.ShowLocalTaskDialog(taskDialogNotification, owner, ownerPtr);
            }
        }

        /// <summary>
        /// Show dialog using the built in WPF version of the TaskDialog.
        /// </summary>
        /// <param name="taskDialogNotification"></param>
        /// <param name="owner"></param>
        /// <param name="ownerPtr"></param>
        private void ShowLocalTaskDialog(LorroTix.UI.Prism.InteractionNotifications.TaskDialogNotification taskDialogNotification, Window owner, IntPtr ownerPtr)
        {
            LocalTaskDialog dialog = new LocalTaskDialog();

            // The view model acts as the ITaskDialogOperator that every simulated callback
            // receives.
            LocalTaskDialogViewModel viewModel = new LocalTaskDialogViewModel(taskDialogNotification);
            dialog.DataContext = viewModel;
            dialog.Loaded += this.dialog_Loaded;
            dialog.Closed += this.dialog_Closed;

            if (taskDialogNotification.Callback != null)
            {
                // DialogCreated is raised synchronously before the window exists, with zero, null
                // and false for the remaining arguments.
                TaskDialogNotificationArgs notificationArgs = new TaskDialogNotificationArgs(
                    TaskDialogNotificationType.DialogCreated,
                    0,
                    null,
                    0,
                    false,
                    false);

                taskDialogNotification.Callback(
                    viewModel,
                    notificationArgs,
                    taskDialogNotification.CallbackData);
            }

            if (taskDialogNotification.Callback != null)
            {
                // The Tag carries the operator, callback, data and timer flag to dialog_Loaded;
                // without a callback it stays null and that handler returns early.
                dialog.Tag = new Tuple<ITaskDialogOperator, TaskDialogCallback, Object, bool>(
                    viewModel,
                    taskDialogNotification.Callback,
                    taskDialogNotification.CallbackData,
                    taskDialogNotification.UseCallbackTimer);
            }

            if (owner != null)
            {
                dialog.Owner = owner;
            }
            else
            {
                // Without a WPF owner, the native handle is assigned through WindowInteropHelper;
                // with IntPtr.Zero the dialog has no owner.
                WindowInteropHelper ih = new WindowInteropHelper(dialog);
                ih.Owner = ownerPtr;
            }

            // A width of zero or less keeps the window's own width.
            if (taskDialogNotification.DialogWidth > 0)
            {
                dialog.Width = taskDialogNotification.DialogWidth;
            }

            // Blocks until the window closes, by which point dialog_Closed has already disposed
            // any timer.
            bool? dialogResult = dialog.ShowDialog();

            // Only a true result sets OK; any other outcome leaves both result properties as they
            // were.
            if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
            {
                taskDialogNotification.Result = MessageBoxResult.OK;
                taskDialogNotification.TaskDialogResult = UI.Dialogs.TaskDialog.TaskDialogResult.Ok;
            }
        }

        #region Dialog Conversion

        /// <summary>
        /// Keeps order and ButtonId for each entry, so the dialog's default-button ids still match;
        /// an empty list gives an empty array.
        /// </summary>
        private TaskDialogButton[] ConvertButtons(System.Collections.Generic.List<LorroTix.UI.Prism.InteractionNotifications.TaskDialogButtonInfo> buttonsInfo)
        {
            var result = new TaskDialogButton[buttonsInfo.Count];

            for (int i = 0; i < buttonsInfo.Count; i++)
            {
                LorroTix.UI.Prism.InteractionNotifications.TaskDialogButtonInfo buttonInfo = buttonsInfo[i];

                result[i] = new TaskDialogButton(buttonInfo.ButtonId, buttonInfo.GetaskDialogButtonText());
            }

            return result;
        }

        #endregion

        #region Various event handlers

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            LocalTaskDialog dialog = (LocalTaskDialog)sender;
            Tuple<ITaskDialogOperator, TaskDialogCallback, Object, bool> tag = (Tuple<ITaskDialogOperator, TaskDialogCallback, Object, bool>)dialog.Tag;

            if (tag == null)
            {
                return;
            }

            TaskDialogNotificationArgs notificationArgs = new TaskDialogNotificationArgs(
                TaskDialogNotificationType.DialogLoaded,
                0,
                null,
                0,
                false,
                false);

            try
            {
                // Exceptions thrown by the callback are swallowed so that they cannot stop the
                // dialog from loading.
                tag.Item2(tag.Item1, notificationArgs, tag.Item3);
            }
            catch
            { }

            if (tag.Item4 && tag.Item2 != null)
            {
                // We create a timer
                // This is a timer that calles the Callback every 200ms.
                TimerData timerData = new TimerData(tag.Item1, tag.Item2, tag.Item3, DateTime.Now);
                // The first tick fires after 200 ms and then every 200 ms, on thread-pool threads
                // rather than the UI thread, so the callback must marshal any UI work itself.
                this._dialogTimer = new Timer(this.LocalTaskDialogTimerCallback, timerData, 200, 200);
            }
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // Always dispose the timer if the dialog is closed
            if (this._dialogTimer != null)
            {
                // Disposing stops further ticks, although a tick that is already running can still
                // finish.
                this._dialogTimer.Dispose();
                this._dialogTimer = null;
            }
        }

        /// <summary>
        /// Called when the callback timer ticks.
        /// </summary>
        /// <param name="state"></param>
        private void LocalTaskDialogTimerCallback(Object state)
        {
            TimerData timerData = (TimerData)state;

            // Exceptions are swallowed here because an unhandled exception on a thread-pool thread
            // would end the process.
            try
            {
                // The elapsed time is truncated to whole milliseconds; for example, 600.7 ms after
                // the baseline reports 600.
                TaskDialogNotificationArgs notificationArgs = new TaskDialogNotificationArgs(
                    TaskDialogNotificationType.Timer,
                    0,
                    null,
                    (UInt32)(DateTime.Now - timerData.FirstTimerTime).TotalMilliseconds,
                    false,
                    false);

                // A true return moves the baseline to now, so the next tick reports about 200
                // again.
                if (timerData.Callback(
                    timerData.DialogOperator, 
                    notificationArgs, 
                    timerData.CallbackObject))
                {
                    // Called to reset the timer.
                    timerData.FirstTimerTime = DateTime.Now;
                }
            }
            catch
            { 
            }
        }

        #endregion

        /// <summary>
        /// At most one of the two command-link flags is set; when useCommandLinks is false, neither
        /// is touched.
        /// </summary>
        private void SetCommandLinks(TaskDialog taskDialog, bool useCommandLinks, bool hideCommandLinkIcons)
        {
            if (!useCommandLinks)
            {
                return;
            }

            if (hideCommandLinkIcons)
            {
                taskDialog.UseCommandLinksWithoutIcons = true;
            }
            else
            {
                taskDialog.UseCommandLinks = true;
            }
        }

        /// <summary>
        /// Maps Hand to Stop, Asterisk to Information and Exclamation to Warning; any other value,
        /// such as Question or None, gives no icon.
        /// </summary>
        private TaskDialogIcon GetIcon(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Hand:
                    return TaskDialogIcon.Stop;

                case MessageBoxImage.Asterisk:
                    return TaskDialogIcon.Information;

                case MessageBoxImage.Exclamation:
                    return TaskDialogIcon.Warning;

                default:
                    return TaskDialogIcon.None;
            }
        }
    }
}
