namespace Utils
{
    /// <summary>
    /// A unit of work handed to a worker through a ThreadSafeQueue. TerminatorTask is the one
    /// that tells a worker to stop.
    /// </summary>
    public interface ITask
    {
    }
}
