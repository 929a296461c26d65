namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// One notification from a task dialog to its callback. Which values mean something depends on
    /// the notification: ButtonId for a click, TimerTickCount (milliseconds since the dialog was
    /// loaded or the callback last asked for a reset) for Timer.
    /// </summary>
    public class TaskDialogNotificationArgs
    {
        public TaskDialogNotificationArgs(TaskDialogNotificationType notification, int buttonId)
            : this(notification, buttonId, null, 0, false, false)
        {
        }

        public TaskDialogNotificationArgs(TaskDialogNotificationType notification, int buttonId, string hyperlink, uint timerTickCount, bool verificationFlagChecked, bool expanded)
        {
            Notification = notification;
            ButtonId = buttonId;
            Hyperlink = hyperlink;
            TimerTickCount = timerTickCount;
            VerificationFlagChecked = verificationFlagChecked;
            Expanded = expanded;
        }

        public TaskDialogNotificationType Notification { get; private set; }

        public int ButtonId { get; private set; }

        public string Hyperlink { get; private set; }

        public uint TimerTickCount { get; private set; }

        public bool VerificationFlagChecked { get; private set; }

        public bool Expanded { get; private set; }
    }
}
