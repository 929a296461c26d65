/*
 * Adapts four caller-supplied delegates to ILanguageManager. Each query method and the Version
 * getter invokes its delegate on every call, so nothing is cached and each call may produce a
 * fresh result. Whatever a delegate returns or throws passes straight through to the caller.
 */
using System;
using System.Collections.Generic;
using Common.Translation;

namespace DraroVex
{
    internal class GalneTorPremiumLanguageManager : ILanguageManager
    {
        private readonly Func<IEnumerable<LicensedLanguage>> _getLicensedLanguages;
        private readonly Func<IEnumerable<TranslationLanguage>> _getSupportedLanguages;
        private readonly Func<IEnumerable<TranslationLanguage>> _getInstalledLanguages;
        private readonly Func<string> _getVersion;

        /// <summary>
        /// No delegate is null-checked here. A null argument surfaces only when the matching member
        /// is first used, as a NullReferenceException.
        /// </summary>
        public GalneTorPremiumLanguageManager(Func<IEnumerable<LicensedLanguage>> getLicensedLanguages,
                                                 Func<IEnumerable<TranslationLanguage>> getSupportedLanguages,
                                                 Func<IEnumerable<TranslationLanguage>> getInstalledLanguages,
                                                 Func<String> getVersion)
        {
            _getLicensedLanguages = getLicensedLanguages;
            _getSupportedLanguages = getSupportedLanguages;
            _getInstalledLanguages = getInstalledLanguages;
            _getVersion = getVersion;
        }

        public IEnumerable<LicensedLanguage> GetLicensedLanguages()
        {
            return _getLicensedLanguages();
        }

        public IEnumerable<TranslationLanguage> GetSupportedLanguages()
        {
            return _getSupportedLanguages();
        }

        public IEnumerable<TranslationLanguage> GetInstalledLanguages()
        {
            return _getInstalledLanguages();
        }

        public String Version
        {
            get
            {
                return _getVersion();
            }
        }
    }
}
