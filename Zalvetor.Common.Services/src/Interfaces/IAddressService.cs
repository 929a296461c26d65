using System;
using System.Windows;

namespace Zalvetor.Common.Services.Interfaces
{
    /// <summary>
    /// Looks up the street address of a map point (X the longitude, Y the latitude). Answers come
    /// through the callback, on another thread, tagged with the request's id; FinishedWork tells
    /// that no request is pending any more.
    /// </summary>
    public interface IAddressService
    {
        /// <summary>
        /// Whether the service can be asked at all (e.g. it is configured).
        /// </summary>
        bool IsAvaliable { get; }

        /// <summary>
        /// Whether the service can be reached now.
        /// </summary>
        bool IsAccessable { get; }

        event Action FinishedWork;

        void GetAddress(Point point, Action<AddressResultArgs> callback, Guid requestId);
    }

    /// <summary>
    /// The answer to one address request: the address, or the exception that prevented it.
    /// </summary>
    public class AddressResultArgs : EventArgs
    {
        public AddressResultArgs(Guid requestId, string address, Exception exception)
        {
            RequestId = requestId;
            Address = address;
            Exception = exception;
        }

        public Guid RequestId { get; private set; }

        public string Address { get; private set; }

        public Exception Exception { get; private set; }
    }
}
