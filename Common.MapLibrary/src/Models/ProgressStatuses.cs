namespace Common.MapLibrary.Models
{
    /// <summary>
    /// Stages of an offline package install: Idle before it starts, Runing while it copies, and
    /// Stopped once it has ended, whether it succeeded, failed or was cancelled.
    /// </summary>
    public enum ProgressStatuses
    {
        Idle,
        Runing,
        Stopped
    }
}
