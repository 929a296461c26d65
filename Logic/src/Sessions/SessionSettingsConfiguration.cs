using Services.Configuration;

namespace Logic.Sessions
{
    /// <summary>
    /// Binds to the SessionsSettings configuration section, so the section name must match what is
    /// stored.
    /// </summary>
    [ConfigurationSection("SessionsSettings")]
    public class SessionSettingsConfiguration : ConfigurationSection
    {
        #region Fields

        private bool _suggestLoadingSessionFile;

        #endregion Fields

        #region Constructors

        public SessionSettingsConfiguration()
        { }

        #endregion Constructors

        #region Public Properties

        /// <summary>Gets or sets a value indicating whether to suggest load saved session file when opening a fileystem.</summary>
        /// <value>True to suggest loading saved session file; otherwise, false.</value>
        [PropertySettings(true)]
        public bool SuggestLoadingSessionFile
        {
            get
            {
                return _suggestLoadingSessionFile;
            }
            set
            {
                // Notifies only on a real change, so assigning the same value raises no
                // notification.
                if (_suggestLoadingSessionFile != value)
                {
                    _suggestLoadingSessionFile = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion Public Properties
    }
}
