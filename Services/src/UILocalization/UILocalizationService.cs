/*
 * Resolves the user-interface language and lists the languages on offer. Initialize reads the
 * UILocalizationConfiguration section, lets it load its language from the setup file, and stores a
 * CultureInfo for the resulting code; until then CurrentCultureInfo falls back to English.
 * GetSupportedLanguages builds LanguageEntry objects from a languages XML document, taken either
 * from application resources or from a file under the run directory, preferring resource-localized
 * names and attaching flag icons where they can be loaded. It never throws: any failure outside
 * icon loading is traced and logged, and an empty array is returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Services.Configuration;
using Common.Resources;
using Services.Logger;
using Services.Trace;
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
        /// Combined with ApplicationService.RunPath, this gives RunPath\Localization\languages.xml;
        /// icon file names from the XML resolve against the same directory.
        /// </summary>
        private const string LOCALIZATION_DIRECTORY = "Localization";
        private const string LANGUAGES_FILE = "languages.xml";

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
            // Created lazily on the first read if Initialize has not run yet; a later Initialize
            // call replaces it.
            get { return _currentCultureInfo ?? (_currentCultureInfo = new CultureInfo("en")); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This methods initializes the languages involved
        /// </summary>
        public static void Initialize()
        {
            var localization = ConfigurationService.GetSection<UILocalizationConfiguration>();
            // This runs before LanguageCode is read, so any change it makes to the section is
            // reflected in the culture built next.
            localization.LoadLanguageFromSetupFile();
            // Nothing is caught here, so a code that CultureInfo rejects surfaces as an exception
            // to the caller, and the previous culture stays in place.
            _currentCultureInfo = new CultureInfo(localization.LanguageCode);
        }

        public static string GetLanguageNameInCurrentCulture(CultureInfo info)
        {
            // The key is built from the two-letter ISO name, so a French culture looks up
            // "GeneralConfigurationLanguageEntry_fr"; GetSupportedLanguages uses the same prefix
            // with the XML Code attribute.
            return ResourceService.GetString("GeneralConfigurationLanguageEntry_" + info.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Gets all languages supported by UFED.
        /// </summary>
        /// <param name="localize"> defines if the language name should be returned in the current language </param>
        /// <returns> An enumeration of languages supported by UFED. </returns>
        public static LanguageEntry[] GetSupportedLanguages(bool localize = true)
        {
            try
            {
                var localizationPath = Path.Combine(ApplicationService.RunPath, LOCALIZATION_DIRECTORY);
                var languagesFilePath = Path.Combine(localizationPath, LANGUAGES_FILE);

                var languages = new List<LanguageEntry>();

                var languagesDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the document.
                languagesDocument.XmlResolver = null;

                // When IsUFEDReader is set, the XML comes from the application resource
                // "languages" as a string instead of from the file on disk.
                if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                {
                    var xml = (string)ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("languages"); 
                    languagesDocument.Load(new StringReader(xml));
                }
                else
                {
                    languagesDocument.Load(languagesFilePath);
                }

                if (languagesDocument.DocumentElement != null)
                {
                    // Each child is cast to XmlElement, so a comment or text node directly under
                    // the root throws, and the outer catch turns that into an empty result.
                    foreach (XmlElement languageEntry in languagesDocument.DocumentElement)
                    {
                        // Only elements named Language become entries; any other element is
                        // skipped.
                        if (languageEntry.Name == LANGUAGE_ELEMENT_NAME)
                        {
                            var code = languageEntry.GetAttribute(LANGUAGE_CODE_ATTRIBUTE_NAME);
                            var iconName = languageEntry.GetAttribute(LANGUAGE_ICON_ATTRIBUTE_NAME);
                            // With localize false, or when the resource lookup yields null or
                            // empty, the XML Name attribute is used; for Code "de", the key tried
                            // is "GeneralConfigurationLanguageEntry_de".
                            var localizedName = localize
                                                    ? ResourceService.GetString(
                                                        string.Format("GeneralConfigurationLanguageEntry_{0}", code))
                                                    : string.Empty;
                            var name = string.IsNullOrEmpty(localizedName)
                                           ? languageEntry.GetAttribute(LANGUAGE_NAME_ATTRIBUTE_NAME)
                                           : localizedName;
                            // Icon failures are logged but do not drop the language: the entry is
                            // still added, with a null icon.
                            Image icon = null;
                            try
                            {
                                if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                                {
                                    // The resource key is "flag_" plus the code, for example
                                    // "flag_de", and the object is cast to Bitmap.
                                    icon = (Bitmap)ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("flag_" + code);
                                }
                                else
                                {
                                    var iconPath = Path.Combine(localizationPath, iconName);
                                    // A missing file, or an empty Icon attribute that leaves the
                                    // path equal to the directory, fails this check and leaves the
                                    // icon null without logging.
                                    if (File.Exists(iconPath))
                                    {
                                        icon = Image.FromFile(iconPath);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                ServiceLog.Error(ex);
                            }

                            var language = new LanguageEntry(code, name, icon);
                            languages.Add(language);
                        }
                    }
                }

                // Entries keep the order of the Language elements in the XML.
                return languages.ToArray();
            }
            catch (Exception ex)
            {
                // Reached for a missing or malformed languages document or a failed resource
                // fetch; the error is traced and logged, then execution continues below.
                TraceService.Trace(TraceLevel.Error, "Failed to retrieve supported languages: {0}", ex.Message);
                ServiceLog.Error(ex);
            }

            // The failure path returns an empty array, never null.
            return new LanguageEntry[0];
        }
        #endregion
    }
}
