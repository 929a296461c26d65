namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// The states of a task dialog's progress bar, with the system's values.
    /// </summary>
    public enum ProgressBarState
    {
        Normal = 1,
        Error = 2,
        Paused = 3
    }
}
