using System;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Serializable snapshot of the general settings kept in a saved configuration file. Property
    /// names are part of the serialized form; renaming them breaks saved files.
    /// </summary>
    [Serializable]
    public class GeneralConfigurationSavings
    {
        public string LanguageCode { get; set; }

        public bool SaveDeletedFiles { get; set; }

        public bool MarkDeletedFiles { get; set; }

        /// <summary>
        /// The encoding's display name, e.g. "UTF-8".
        /// </summary>
        public string CsvEncoding { get; set; }

        /// <summary>
        /// The separator's localized display name.
        /// </summary>
        public string CsvSeparator { get; set; }

        public bool AutomaticallyVerifyImagesHashes { get; set; }

        public bool SuggestLoadingSessionFile { get; set; }

        public bool DisableHighlights { get; set; }

        public bool CheckAllEntities { get; set; }

        public int AnalyticsPhoneDigits { get; set; }

        public bool CanUseMaps { get; set; }

        public bool RecoverDeletedData { get; set; }

        public bool ShowTranslationByDefault { get; set; }

        public bool RemoveGarbage { get; set; }

        public string TimeZoneId { get; set; }

        public bool ShiftTimestamps { get; set; }

        public bool EnableDaylightSavings { get; set; }
    }
}
