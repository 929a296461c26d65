namespace Services.Trace
{
    public delegate void TraceEventDelegate(TraceLevel level, string message);

    /// <summary>
    /// Trace comes after Fatal, so ordering by value does not rank it by severity.
    /// </summary>
    public enum TraceLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
        Trace,

        /// <summary>
        /// Names some callers use for the levels above; they are cast to the logger's levels, so
        /// they take the same values.
        /// </summary>
        Verbose = Trace,
        Alert = Warning,
        Critical = Fatal
    }

}
