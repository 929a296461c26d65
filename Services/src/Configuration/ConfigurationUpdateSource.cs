namespace Services.Configuration
{
    /// <summary>
    /// Configuration update source.
    /// </summary>
    public enum ConfigurationUpdateSource
    {
        /// <summary>
        /// Records where a configuration change came from.
        /// </summary>
        UserConfigurationPages,
        UserSettingsImport,
        ExternalInstanceUpdate,
    }
}
