using Microsoft.Practices.Prism.Events;
using Services.Application;
using Services.Licensing;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace WPFComponents.Tests
{
    /// <summary>
    /// The services of the program's start that the tested code fetches: the event aggregator, and the
    /// licence and application services that name the isolated storage after the product.
    /// </summary>
    internal static class ProgramServices
    {
        public static void Register()
        {
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            if (ServiceManager.Get<ILicenseService>() == null)
                ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
            if (ServiceManager.Get<ApplicationService>() == null)
                ServiceManager.Register(() => new ApplicationService(false));
        }
    }
}
