namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// Receives a task dialog's notifications. For a button click, true keeps the dialog open and
    /// false lets it close; for a timer tick, true starts the tick count again.
    /// </summary>
    public delegate bool TaskDialogCallback(ITaskDialogOperator dialog, TaskDialogNotificationArgs args, object callbackData);
}
