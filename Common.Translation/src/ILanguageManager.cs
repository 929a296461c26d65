/*
 * Declares the queries a translation backend answers about its version and the languages it
 * licenses, supports and has installed.
 */
using System.Collections.Generic;

namespace Common.Translation
{
    public interface ILanguageManager
    {
        string Version { get; }

        IEnumerable<LicensedLanguage> GetLicensedLanguages();

        IEnumerable<TranslationLanguage> GetSupportedLanguages();

        IEnumerable<TranslationLanguage> GetInstalledLanguages();
    }
}
