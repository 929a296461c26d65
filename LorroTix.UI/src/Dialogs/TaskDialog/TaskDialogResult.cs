namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// The button that closed a task dialog. The values are the system's button ids; a custom
    /// button reports its own id.
    /// </summary>
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8
    }
}
