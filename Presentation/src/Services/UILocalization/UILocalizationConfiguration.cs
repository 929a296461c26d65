/*
 * Holds the UI language code for the "Localization" configuration section and can replace it with
 * a one-time choice left as a text file in the run folder. The load method maps the file's
 * language name to a code, saves the configuration and deletes the file; failures are traced and
 * logged, and "en" is the fallback.
 */
using System;
using System.IO;
using System.Linq;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Trace;

namespace Presentation.Services.UILocalization
{
    [ConfigurationSection("Localization")]
    public class UILocalizationConfiguration : ConfigurationSection
    {
        private string _languageCode;

        /// <summary>
        /// Loads the language from setup file.
        /// </summary>
        public void LoadLanguageFromSetupFile()
        {
            try
            {
                var selectedLanguageFile = Path.Combine(ApplicationService.RunPath, "selectedlanguage.txt");
                if (File.Exists(selectedLanguageFile))
                {
                    // Only the first line is used; an empty file makes this index throw, which the
                    // catch logs, and the file is then not deleted.
                    var langName = File.ReadAllLines(selectedLanguageFile)[0];
                    var langByName = UILocalizationService.GetSupportedLanguages(false).FirstOrDefault(c => c.Name == langName);

                    if (langByName != null)
                    {
                        LanguageCode = langByName.LanguageCode;
                    }
                    
                    // Save and delete run even when no supported language matched, so an unknown
                    // name still consumes the file.
                    ConfigurationService.Save();
                    File.Delete(selectedLanguageFile);
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed updating configuration out of file");
                ServiceLog.Error(ex);
            }
            finally
            {
                // This runs after success or failure, so the code is non-null once the method
                // returns.
                if (LanguageCode == null) // If there is no language code in the configuration file, we assume it's English language 
                    LanguageCode = "en";
            }
        }

        /// <summary>
        /// The localization language ID
        /// </summary>
        [PropertySettings("")]
        public string LanguageCode
        {
            get
            {
                return _languageCode;
            }
            set
            {
                // Null, empty and unchanged values are ignored, so listeners hear only real
                // changes and a set code can never be cleared.
                if (_languageCode != value && !string.IsNullOrEmpty(value))
                {
                    _languageCode = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
