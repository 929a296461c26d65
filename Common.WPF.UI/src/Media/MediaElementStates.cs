namespace Common.WPF.UI.Media
{
    /// <summary>
    /// States of a MediaElementPlayer: Idle with no media loaded, Loading until the media opens,
    /// Ready when opened and stopped at the start, then IsPlaying or OnPause, and Error when the
    /// media failed or has no known length.
    /// </summary>
    public enum MediaElementStates
    {
        Idle,
        Loading,
        Ready,
        IsPlaying,
        OnPause,
        Error
    }
}
