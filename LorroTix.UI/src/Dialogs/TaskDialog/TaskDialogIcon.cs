namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// The system icons of a task dialog; the values are the resource ids the system task dialog
    /// takes. Stop is another name for Error.
    /// </summary>
    public enum TaskDialogIcon
    {
        None = 0,
        Warning = 0xFFFF,
        Error = 0xFFFE,
        Stop = Error,
        Information = 0xFFFD,
        Shield = 0xFFFC
    }
}
