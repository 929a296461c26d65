/*
 * Lists the outcomes a TranslationResult reports; Success is the default value.
 */
namespace Common.Translation
{
    public enum TranslationResultState
    {
        Success,
        Error,
        LanguagePairNotSupported,
        SourceLanguageNotSpecified,
        NoTranslationRequired,
        Pending,
        Cancelled
    }
}
