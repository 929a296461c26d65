/*
 * Endpoint behavior that adds a LogErrorHandler, built with the logger given at construction, to
 * the channel dispatcher of each service endpoint it is applied to.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Zalvetor.Logger;

namespace Common.WCF.Services.Logging
{
    internal class LogErrorBehavior : IEndpointBehavior
    {
        private readonly ILogger _logger;

        public LogErrorBehavior(ILogger logger)
        {
            _logger = logger;
        }

        #region IEndpointBehavior implementation

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // The handler goes on the channel dispatcher, so it sees errors from every endpoint
            // that dispatcher serves.
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new LogErrorHandler(_logger));
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Client use is rejected; only the dispatch side is supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
