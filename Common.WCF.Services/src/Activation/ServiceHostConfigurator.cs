/*
 * Wires logging behaviors onto every endpoint of a service host. All of the endpoints share one
 * logger, named after the service type's full name.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using Zalvetor.Logger;
using Common.WCF.Services.Logging;

namespace Common.WCF.Services.Activation
{
    public class ServiceHostConfigurator
    {
        private readonly ServiceHostBase _host;

        private bool ShouldWriteFullTrace
        {
            get { return true; }
        }

        public ServiceHostConfigurator(ServiceHostBase host)
        {
            _host = host;
        }

        /// <summary>
        /// This must run before the host is opened, because WCF applies the endpoint behaviors'
        /// dispatch changes while opening. Endpoints added after this call are not configured.
        /// </summary>
        public void Configure()
        {
            var logger = LoggerService.GetLogger(_host.Description.ServiceType.FullName);

            var configurator = new ServiceEndpointConfigurator(logger);
            foreach (ServiceEndpoint endpoint in _host.Description.Endpoints)
            {
                configurator.Configure(endpoint);
            }

            var writeFullTrace = ShouldWriteFullTrace;
        }
    }
}
