/*
 * Event arguments that carry a settable ConfigurationUpdateSource telling handlers where a
 * configuration update came from.
 */
using System;

namespace Services.Configuration
{
    public class ConfigurationUpdateEventArgs : EventArgs
    {
        #region Properties

        public ConfigurationUpdateSource UpdateSource { get; set; }

        #endregion

        #region Constructors

        public ConfigurationUpdateEventArgs(ConfigurationUpdateSource updateSource)
        {
            UpdateSource = updateSource;
        }

        #endregion
    }
}
