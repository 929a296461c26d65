using System.Globalization;
using System.Windows;
using Services.Application;
using Services.Configuration;
using Common.Resources;
using System.Security;

namespace Services.UILocalization
{
    /// <summary>
    /// This static has for main proposal the initialization of the languages
    /// </summary>
    public static class UILocalizationService
    {
        #region Constants

        /// <summary>
        /// Folder name joined to the languages file name below; the two are kept apart so either
        /// can change alone.
        /// </summary>
        private const string LOCALIZATION_DIRECTORY = "Localization";
        private const string LANGUAGES_FILE = "languages.xml";

        /// <summary>
        /// Element and attribute names for each language entry in the languages file; they must
        /// match that file exactly.
        /// </summary>
        private const string LANGUAGE_ELEMENT_NAME = "Language";
        private const string LANGUAGE_CODE_ATTRIBUTE_NAME = "Code";
        private const string LANGUAGE_ICON_ATTRIBUTE_NAME = "Icon";
        private const string LANGUAGE_NAME_ATTRIBUTE_NAME = "Name";

        #endregion

        #region Properties

        private static CultureInfo _currentCultureInfo;
        /// <summary>
        /// returns CultureInfo for the active language
        /// </summary>
        public static CultureInfo CurrentCultureInfo
        {
            // Falls back to "en" when Initialize has not run, so callers never get null.
            get { return _currentCultureInfo ?? (_currentCultureInfo = new CultureInfo("en")); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This methods initializes the languages involved
        /// </summary>
        public static void Initialize()
        {
            // Reads the configured language before the culture is built; LanguageCode must name a
            // culture the framework knows, or the CultureInfo constructor throws.
            var localization = ConfigurationService.GetSection<UILocalizationConfiguration>();
            localization.LoadLanguageFromSetupFile();
            _currentCultureInfo = new CultureInfo(localization.LanguageCode);
        }

        public static string GetLanguageNameInCurrentCulture(CultureInfo info)
        {
            // Resource key is the prefix plus the two-letter ISO code, for example
            // "GeneralConfigurationLanguageEntry_fr" for French.
            return ResourceService.GetString("GeneralConfigurationLanguageEntry_" + info.TwoLetterISOLanguageName);
        }
        #endregion
    }
}
