/*
 * Keeps the user's view options in the "Views" configuration section. These cover entity checks,
 * analytics phone digits, offline maps, data recovery and cleanup, introductory and promotional
 * screens, and translation. Each stored option pairs a private backing field with a default
 * supplied through PropertySettings, and its setter raises OnPropertyChanged. IsBingMapsActivated
 * is not stored here; it reads MapActivationService on every access.
 */
namespace Services.Configuration
{
    using System.Configuration;
    using System.Globalization;

    using Common.MapLibrary.Services;


    [ConfigurationSection("Views")]
    public class ViewsConfiguration : ConfigurationSection
    {
        int _analyticsPhoneDigits;
        bool _checkAllEntities;
        bool _recoverDeletedData;
        bool _removeGarbage;
        bool _showLKAIntroduction;
        bool _showTranslationByDefault;
        bool _showCloudPromotion;
        CultureInfo _translationLanguage;
        bool _useOfflineMaps;
        string _offlineMapHost;
        bool _askMapsViewMode;
        bool _showOfflineMapsInaccessible;

        /// <summary>
        /// The default is true.
        /// </summary>
        [PropertySettings(true)]
        public bool CheckAllEntities
        {
            get { return _checkAllEntities; }
            set { _checkAllEntities = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The default is 7.
        /// </summary>
        [PropertySettings(7)]
        public int AnalyticsPhoneDigits
        {
            get { return _analyticsPhoneDigits; }
            set { _analyticsPhoneDigits = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// use this string as the origin of a url for getting offline map tiles. for example 'http://maps.example:8081'
        /// </summary>
        [PropertySettings("localhost")]
        public string OfflineMapHost
        {
            get { return _offlineMapHost; }
            set { _offlineMapHost = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// True until the user has chosen how maps are shown (online or offline).
        /// </summary>
        [PropertySettings(true)]
        public bool AskMapsViewMode
        {
            get { return _askMapsViewMode; }
            set { _askMapsViewMode = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool ShowOfflineMapsInaccessible
        {
            get { return _showOfflineMapsInaccessible; }
            set { _showOfflineMapsInaccessible = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool RecoverDeletedData
        {
            get { return _recoverDeletedData; }
            set { _recoverDeletedData = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool RemoveGarbage
        {
            get { return _removeGarbage; }
            set { _removeGarbage = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool ShowLKAIntroduction
        {
            get { return _showLKAIntroduction; }
            set { _showLKAIntroduction = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool ShowCloudPromotion
        {
            get { return _showCloudPromotion; }
            set { _showCloudPromotion = value; OnPropertyChanged(); }
        }
        
        [PropertySettings(true)]
        public bool ShowTranslationByDefault
        {
            get { return _showTranslationByDefault; }
            set { _showTranslationByDefault = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The stored default is null. The getter substitutes InvariantCulture, so readers never
        /// receive null, and setting null brings that fallback back.
        /// </summary>
        [PropertySettings(null)]
        public CultureInfo TranslationLanguage
        {
            get { return _translationLanguage ?? CultureInfo.InvariantCulture; }
            set { _translationLanguage = value; OnPropertyChanged(); }
        }

        public bool IsBingMapsActivated
        {
            // A null activation state counts as not activated.
            get { return MapActivationService.IsActivated ?? false; }
        }
    }
}
