using System;

namespace Common.WCF.Interfaces
{
    /// <summary>
    /// A client channel of contract T; Error holds the failure when no channel could be made.
    /// Disposing lets go of the channel.
    /// </summary>
    public interface IChannelProxy<T> : IDisposable
        where T : class
    {
        T Channel { get; }

        Exception Error { get; }
    }
}
