using System;

namespace Common.WCF.Services.Activation.Behaviors
{
    /// <summary>
    /// An interface that contains the request details.
    /// </summary>
    public interface IRequestDetailsExtension
    {
        /// <summary>
        /// Gets the action.
        /// </summary>
        string Action { get; }

        /// <summary>
        /// Gets the name of the identity which was used to call the service.
        /// </summary>
        string IdentityName { get; }

        /// <summary>
        /// Gets the request id.
        /// </summary>
        Guid RequestId { get; }
    }
}
