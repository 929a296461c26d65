namespace Zalvetor.Logger
{
    /// <summary>
    /// Severity of a log entry. The members stand in the same order as Services.Trace.TraceLevel,
    /// so a trace level converts to a log level by value.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
        Trace
    }
}
