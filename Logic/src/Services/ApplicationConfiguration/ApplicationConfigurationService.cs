using System;
using global::Services.Configuration;

namespace Logic.Services.ApplicationConfiguration
{
    /// <summary>
    /// Tells the program's parts that the settings changed, so each can re-read the sections it
    /// uses: after the user saved them here, or after another instance of the program did.
    /// </summary>
    public static class ApplicationConfigurationService
    {
        private static bool _initialized;

        public static event Action<ConfigurationUpdateEventArgs> ConfigurationUpdated;

        /// <summary>
        /// Settings saved by another instance are reloaded by ConfigurationService; this then
        /// passes the change on. A second call changes nothing.
        /// </summary>
        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            ConfigurationService.OnConfigurationUpdatedExternallyEvent +=
                () => UpdateApplication(ConfigurationUpdateSource.ExternalInstanceUpdate);
        }

        /// <summary>
        /// Writes the changed sections; other instances are told by ConfigurationService.
        /// </summary>
        public static void Save()
        {
            ConfigurationService.Save();
        }

        public static void UpdateApplication(ConfigurationUpdateSource source)
        {
            var handler = ConfigurationUpdated;
            if (handler != null)
            {
                handler(new ConfigurationUpdateEventArgs(source));
            }
        }
    }
}
