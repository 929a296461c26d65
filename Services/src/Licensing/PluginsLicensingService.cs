using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

namespace Services.Licensing
{
    /// <summary>
    /// Asks the program's licence service whether a data plug-in may run. Without a licence
    /// service, no plug-in is allowed.
    /// </summary>
    public static class PluginsLicensingService
    {
        public static bool IsPluginAllowed(string pluginName)
        {
            ILicenseService licenseService = ServiceManager.Get<ILicenseService>();
            return licenseService != null && licenseService.IsFeatureAllowed(pluginName);
        }
    }
}
