/*
 * Configuration section "Localization" holding the UI language code. LoadLanguageFromSetupFile
 * reads selectedlanguage.txt from the run path, looks up the language named on its first line
 * among the supported languages, and stores that language's code. It then saves the configuration
 * and deletes the file, so the file is acted on only once. Failures are traced and logged. The
 * code always falls back to "en" when none was set. The LanguageCode setter ignores null, empty
 * and unchanged values, and raises a change notification only on a real change.
 */
using System;
using System.IO;
using System.Linq;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Trace;

namespace Services.UILocalization
{
    [ConfigurationSection("Localization")]
    public class UILocalizationConfiguration
           : ConfigurationSection
    {
        private string _languageCode;
        /// <summary>
        /// Method to update the configuration from XML file.
        /// </summary>
        public void LoadLanguageFromSetupFile()
        {
            try
            {
                string setupLanguageFile = System.IO.Path.Combine(ApplicationService.RunPath,
                                                                                     "selectedlanguage.txt");

                if (File.Exists(setupLanguageFile))
                {
                    // An empty file makes [0] throw; the catch handles it, and the file is then
                    // not deleted.
                    var setupLanguangeName = File.ReadAllLines(setupLanguageFile)[0];
                    LanguageEntry languageEntry =
                        UILocalizationService.GetSupportedLanguages(false).FirstOrDefault(c => c.Name == setupLanguangeName);
                    if (languageEntry != null)
                    {
                        LanguageCode = languageEntry.LanguageCode;
                    }

                    // Saved even when no language matched; the file is deleted afterwards either
                    // way.
                    ConfigurationService.Save();
                    File.Delete(setupLanguageFile);
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed updating configuration out of file");
                ServiceLog.Error(ex);
            }
            finally
            {
                // Runs after success and failure alike; since the setter rejects empty values,
                // null here means no code was ever stored.
                if (LanguageCode== null)
                    LanguageCode = "en";
            }
        }

        [PropertySettings("")]
        public string LanguageCode
        {
            get { return _languageCode; }
            set
            {
                if (_languageCode != value && !String.IsNullOrEmpty(value))
                {
                    _languageCode = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
