namespace Presentation.Services.USBDumper.Controller
{
    /// <summary>
    /// states of dumper
    /// </summary>
    public enum USBDumperState
    {
        /// <summary>
        /// Original is zero, so a new dumper starts here by default.
        /// </summary>
        Original,       // initial state - show original screen
        DuringDump,     // during dump state.
        NoDrivesFound   // no drives found.
    };
}
