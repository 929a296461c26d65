/*
 * Adds three dispatch-side behaviors to one endpoint: one that attaches per-request log details, a
 * trace behavior and an error-logging behavior. The last two share the logger given at
 * construction.
 */
using System.ServiceModel.Description;
using Zalvetor.Logger;
using Common.WCF.Services.Logging;

namespace Common.WCF.Services.Activation
{
    internal class ServiceEndpointConfigurator
    {
        private readonly ILogger _logger;

        public ServiceEndpointConfigurator(ILogger logger)
        {
            _logger = logger;
        }

        public void Configure(ServiceEndpoint endpoint)
        {
            endpoint.Behaviors.Add(new LogDetailsExtensionAppenderBehavior());
            endpoint.Behaviors.Add(new TraceBehavior(_logger));
            endpoint.Behaviors.Add(new LogErrorBehavior(_logger));
        }
    }
}
