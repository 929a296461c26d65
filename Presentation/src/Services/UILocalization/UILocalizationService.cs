/*
 * Holds the UI culture and lists the languages the UI can be shown in. Initialize lets the
 * configuration load a language from the setup file, then builds the culture from its language
 * code. Until Initialize runs, CurrentCultureInfo falls back to English. GetSupportedLanguages
 * parses a languages XML and turns each Language element into an entry with a code, a display name
 * and an optional flag image. In reader mode that XML comes from application resources; otherwise
 * it is read from the Localization folder under the run path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Zalvetor.Common.Services.Infrastructure;
using Common;
using Common.Resources;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Trace;

namespace Presentation.Services.UILocalization
{
    /// <summary>
    /// Service that holds the UI Language.
    /// </summary>
    public static class UILocalizationService
    {
        private const string LOCALIZATION_DIRECTORY = "Localization";
        private const string LANGUAGES_FILE = "languages.xml";
        
        #region language determination xml ids

        private const string LANGUAGE_ELEMENT_NAME = "Language";
        private const string LANGUAGE_CODE_ATTRIBUTE_NAME = "Code";
        private const string LANGUAGE_ICON_ATTRIBUTE_NAME = "Icon";
        private const string LANGUAGE_NAME_ATTRIBUTE_NAME = "Name";

        #endregion

        #region properties

        private static CultureInfo _currentCultureInfo;

        ///<summary>
        /// Gets current culture info (language information from the language file).
        ///</summary>
        public static CultureInfo CurrentCultureInfo
        {
            // Set lazily to the "en" culture when Initialize has not run, so the property never
            // returns null.
            get { return _currentCultureInfo ?? (_currentCultureInfo = new CultureInfo("en")); }
        }

        #endregion
        /// <summary>
        /// Initializes UI Localization
        /// </summary>
        public static void Initialize()
        {
            var uiLocalizationConfiguration = ConfigurationService.GetSection<UILocalizationConfiguration>();
            // Setup installer way of setting language
            uiLocalizationConfiguration.LoadLanguageFromSetupFile();
            // The CultureInfo constructor throws when the configured code is not a known culture
            // name.
            _currentCultureInfo = new CultureInfo(uiLocalizationConfiguration.LanguageCode);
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
                // With no resolver, the loader does not fetch external DTDs or entities referenced
                // by the XML.
                languagesDocument.XmlResolver = null;

                // In reader mode the XML comes from application resources as a string, and the
                // file path built above is not used.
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
                    foreach (XmlElement languageEntry in languagesDocument.DocumentElement)
                    {
                        // Only child elements named Language become entries; other elements are
                        // skipped.
                        if (languageEntry.Name == LANGUAGE_ELEMENT_NAME)
                        {
                            var code = languageEntry.GetAttribute(LANGUAGE_CODE_ATTRIBUTE_NAME);
                            var iconName = languageEntry.GetAttribute(LANGUAGE_ICON_ATTRIBUTE_NAME);
                            // For example, code "de" with localize true looks up the resource key
                            // GeneralConfigurationLanguageEntry_de. An empty result, or localize
                            // false, falls back to the element's Name attribute.
                            var localizedName = localize
                                                    ? ResourceService.GetString(
                                                        string.Format("GeneralConfigurationLanguageEntry_{0}", code))
                                                    : string.Empty;
                            var name = string.IsNullOrEmpty(localizedName)
                                           ? languageEntry.GetAttribute(LANGUAGE_NAME_ATTRIBUTE_NAME)
                                           : localizedName;
                            Image icon = null;
                            // A failure while loading the icon is logged, and the entry is still
                            // added with a null icon.
                            try
                            {
                                if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                                {
                                    // Reader mode takes the flag from the application resource
                                    // named "flag_" plus the code. Otherwise, the Icon attribute
                                    // names a file in the Localization folder, which is loaded
                                    // only if it exists.
                                    icon = (Bitmap)ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources("flag_" + code);
                                }
                                else
                                {
                                    var iconPath = Path.Combine(localizationPath, iconName);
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

                return languages.ToArray();
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing the language list is traced and logged, and
                // the caller gets an empty array rather than null.
                TraceService.Trace(TraceLevel.Error, "Failed to retrieve supported languages: {0}", ex.Message);
                ServiceLog.Error(ex);
            }

            return new LanguageEntry[0];
        }
    }
}
