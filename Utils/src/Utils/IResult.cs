namespace Utils
{
    /// <summary>
    /// What a worker hands back through a ThreadSafeQueue. TerminatorResult marks a worker that
    /// has stopped.
    /// </summary>
    public interface IResult
    {
    }
}
