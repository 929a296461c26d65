/*
 * Describes a language with its version string, and a licensed form that adds a License.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Common.Translation
{
    public class TranslationLanguage
    {
        /// <summary>
        /// Both arguments are required, but an empty version string is accepted.
        /// </summary>
        public TranslationLanguage(CultureInfo language, string version)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            Language = language;
            Version = version;
        }

        public CultureInfo Language
        {
            get;
            private set;
        }

        public string Version
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// The base constructor's checks run first, so a null language or version throws before the
    /// license is checked.
    /// </summary>
    public class LicensedLanguage : TranslationLanguage
    {
        public LicensedLanguage(CultureInfo language, string version, License license)
            : base(language, version)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }

            License = license;
        }

        public License License
        {
            get;
            private set;
        }
    }
}
