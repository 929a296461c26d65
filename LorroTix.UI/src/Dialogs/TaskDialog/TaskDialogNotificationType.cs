namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// What a task dialog tells its callback. The values are the system's notification codes: the
    /// dialog is created (constructed) first and loaded (shown) after that.
    /// </summary>
    public enum TaskDialogNotificationType
    {
        DialogLoaded = 0,
        ButtonClicked = 2,
        Timer = 4,
        DialogCreated = 7
    }
}
