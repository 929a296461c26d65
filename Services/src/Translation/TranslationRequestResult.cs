/*
 * Pairs a translation request with its outcome status and the source language the engine detected,
 * which may be null.
 */
using System.Globalization;

namespace Services.Translation
{
    public class TranslationRequestResult
    {
        public TranslationRequestResult(TranslationRequest request, TranslationResultStatus status,
            CultureInfo detectedLanguage)
        {
            TranslationRequest = request;
            TranslationResultStatus = status;
            DetectedLanguage = detectedLanguage;
        }

        public TranslationRequest TranslationRequest { get; private set; }
        public TranslationResultStatus TranslationResultStatus { get; private set; }
        public CultureInfo DetectedLanguage { get; private set; }
    }
}
