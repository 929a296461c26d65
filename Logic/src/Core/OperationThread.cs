namespace Logic.Core
{
    /// <summary>An operation thread.</summary>
    public enum OperationThread
    {
        /// <summary>
        /// CallingThread is the zero member and therefore the default value.
        /// </summary>
        CallingThread,

        Async,

        // Other names callers use for running on a thread of its own.
        Background = Async,
        LongOperationThread = Async,
        Worker = Async
    }
}
