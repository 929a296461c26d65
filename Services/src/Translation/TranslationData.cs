/*
 * Serializable record of one field's translation: the text, the languages, the owner and whether
 * it is complete.
 */
using System;
using System.Globalization;

namespace Services.Translation
{
    [Serializable]
    public class TranslationData
    {
        public Boolean IsTranslated { get; set; }
        public String TranslatedText { get; set; }

        public CultureInfo SourceLanguage { get; set; }
        public CultureInfo TargetLanguage { get; set; }
        public Guid OwnerID { get; set; }
    }
}
