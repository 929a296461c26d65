// Stand-in, written for this project, for the Windows API Code Pack's CommonFileDialogResult.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// How a common file dialog was closed.
    /// </summary>
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }
}
