/*
 * Holds translation candidates sorted by ascending confidence score, along with an optional
 * detected language and a result state. The constructors chain, so the items are sorted exactly
 * once. A result built without a state reports Success, the enum's default member.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Common.Translation
{
    public class TranslationResult : ReadOnlyCollection<TranslationResultItem>
    {
        public TranslationResult(IList<TranslationResultItem> items) : base(Sort(items))
        {
        }

        public TranslationResult(IList<TranslationResultItem> items, CultureInfo detectedLanguage) : this(items)
        {
            DetectedLanguage = detectedLanguage;
        }

        public TranslationResult(IList<TranslationResultItem> items, CultureInfo detectedLanguage, TranslationResultState state) : this(items, detectedLanguage)
        {
            State = state;
        }

        public TranslationResultState State
        {
            get;
            private set;
        }

        public CultureInfo DetectedLanguage
        {
            get;
            private set;
        }

        /// <summary>
        /// List.Sort with no comparer uses the default comparer, which relies on
        /// TranslationResultItem's IComparable. For example, scores 90, 40 become 40, 90, and null
        /// items sort first.
        /// </summary>
        private static IList<TranslationResultItem> Sort(IList<TranslationResultItem> list)
        {
            var res = list.ToList();
            res.Sort();
            return res;
        }
    }
}
