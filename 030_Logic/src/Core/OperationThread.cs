namespace Logic.Core
{
    /// <summary>An operation thread.</summary>
    public enum OperationThread
    {
        /// <summary>
        /// CallingThread is the zero member and therefore the default value.
        /// </summary>
        CallingThread,

        Async
    }
}
