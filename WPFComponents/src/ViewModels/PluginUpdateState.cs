/*
 * Plugin update stages: idle, download, run or error; Idle is zero.
 */
namespace WPFComponents.ViewModels
{
    public enum PluginUpdateState
    {
        Idle,
        Download,
        Run,
        Error
    }
}
