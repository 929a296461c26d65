/*
 * Finds the request-details extension on the current WCF operation context and reads its request
 * id. With no current operation, or no such extension on it, the methods return false or null.
 */
using System;
using System.ServiceModel;

namespace Common.WCF.Services.Activation.Behaviors
{
    public static class RequestDetailsHelper
    {
        public static bool TryResolveRequestDetails(out IRequestDetailsExtension extension)
        {
            extension = null;

            var current = OperationContext.Current;
            if (current == null)
            {
                return false;
            }

            extension = current.Extensions.Find<IRequestDetailsExtension>();
            return extension != null;
        }

        public static Guid? GetRequestIdOrDefault()
        {
            IRequestDetailsExtension extension;
            if (TryResolveRequestDetails(out extension) == false)
            {
                return null;
            }

            // This line is reached only when the lookup succeeded, so extension is non-null here.
            return extension.RequestId;
        }
    }
}
