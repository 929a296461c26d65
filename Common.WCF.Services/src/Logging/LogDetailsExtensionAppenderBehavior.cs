/*
 * Server-side endpoint behavior that registers itself as the first message inspector. On each
 * incoming request it adds a LogDetailsExtension to the operation context, so the request details
 * exist before the operation or any error handler runs.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Common.WCF.Services.Logging
{
    internal class LogDetailsExtensionAppenderBehavior : IEndpointBehavior, IDispatchMessageInspector
    {
        #region IDispatchMessageInspector Implementation

        object IDispatchMessageInspector.AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            var current = OperationContext.Current;
            // Skips adding when the context already has an extension, so the details and request
            // id are captured once per operation context. Adding the extension runs its Attach.
            if (current.Extensions.Find<LogDetailsExtension>() == null)
            {
                current.Extensions.Add(new LogDetailsExtension());
            }

            return null;
        }

        void IDispatchMessageInspector.BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        #endregion

        #region IEndpointBehavior implementation

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Inserting at index 0 runs this inspector ahead of any inspectors already registered.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Insert(0, this);
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Client use is rejected; this behavior applies to service endpoints only.
            throw new NotSupportedException();
        }

        #endregion
    }
}
