namespace Common.MapLibrary.ViewModels.MapActivation
{
    /// <summary>
    /// Stages of one activation attempt: Idle before any, Runing while it runs, then Success or
    /// Error.
    /// </summary>
    public enum MapActivationStates
    {
        Idle,
        Runing,
        Success,
        Error
    }
}
