using System;

namespace Presentation.Configuration.SaveConfiguration
{
    /// <summary>
    /// Manages a Release Notes configuration save data.
    /// </summary>
    [Serializable]
    public class ReleaseNotesConfigurationSavings
    {
        /// <summary>
        /// Gets and sets a value indicating whether to show release notes on start up.
        /// </summary>
        public bool ShowOnStartUp { get; set; }
       
        /// <summary>
        /// Gets and sets the last app verison.
        /// </summary>
        public string AppVersion { get; set; }
    }
}
