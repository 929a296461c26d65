/*
 * Describes one text to translate. Id and PropertyName together become the ItemKey under which the
 * result is stored, and OwnerID groups requests for one owner.
 */
using System;
using System.Globalization;

namespace Services.Translation
{
    public class TranslationRequest
    {
        public Guid Id { get; private set; }
        public String PropertyName { get; private set; }
        public String Text { get; private set; }
        public CultureInfo SourceLanguage { get; private set; }
        public CultureInfo TargetLanguage { get; private set; }
        public Guid OwnerID { get; private set; }

        /// <summary>
        /// Note the order: the owner id comes first and the item id second.
        /// </summary>
        public TranslationRequest(Guid ownerID, Guid id, String propertyName, String text, CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            Id = id;
            PropertyName = propertyName;
            Text = text;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            OwnerID = ownerID;
        }
    }
}
