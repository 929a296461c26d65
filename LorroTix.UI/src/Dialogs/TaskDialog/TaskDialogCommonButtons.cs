using System;

namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// The standard buttons a task dialog can show; the values are those the system task dialog
    /// takes.
    /// </summary>
    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 0x0001,
        Yes = 0x0002,
        No = 0x0004,
        Cancel = 0x0008,
        Retry = 0x0010,
        Close = 0x0020
    }
}
