/*
 * Pairs one candidate language with an integer confidence score, and rejects a null language.
 */
using System;
using System.Globalization;

namespace Common.Translation
{
    public class LanguageCheckResultItem : IComparable<TranslationResultItem>
    {
        public LanguageCheckResultItem(CultureInfo language, int confidenceScore)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            Langauge = language;
            ConfidenceScore = confidenceScore;
        }

        public CultureInfo Langauge
        {
            get;
            private set;
        }

        /// <summary>
        /// No range is enforced here. TranslationManager uses 0 for blank text, and
        /// TranslationConstants.NotFoundConfidenceScore is int.MinValue.
        /// </summary>
        public int ConfidenceScore
        {
            get;
            private set;
        }

        /// <summary>
        /// Compares by score against a TranslationResultItem. A null other returns -1, ranking this
        /// item before it.
        /// </summary>
        int IComparable<TranslationResultItem>.CompareTo(TranslationResultItem other)
        {
            if (other == null)
            {
                return -1;
            }

            return ConfidenceScore.CompareTo(other.ConfidenceScore);
        }
    }
}
