/*
 * Holds per-request details captured when this extension is added to an operation context: the
 * message action, the caller's first identity name and a fresh request id. LogErrorHandler and
 * RequestDetailsHelper read these details later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using Common.WCF.Services.Activation.Behaviors;

namespace Common.WCF.Services.Logging
{
    internal class LogDetailsExtension : IExtension<OperationContext>, IRequestDetailsExtension
    {
        public string Action { get; private set; }

        public string IdentityName { get; private set; }

        public Guid RequestId { get; set; }

        #region Implementation of IExtension<OperationContext>

        void IExtension<OperationContext>.Attach(OperationContext owner)
        {
            Action = owner.IncomingMessageHeaders.Action;
            var identities = (IEnumerable<IIdentity>)owner.ServiceSecurityContext.AuthorizationContext.Properties["Identities"];
            // First throws if the identities list is empty, so Attach needs at least one caller
            // identity.
            IdentityName = identities.First().Name;
            RequestId = Guid.NewGuid();
        }

        void IExtension<OperationContext>.Detach(OperationContext owner)
        {
        }

        #endregion
    }
}
