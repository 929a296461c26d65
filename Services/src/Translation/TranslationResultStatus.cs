/*
 * Names translation outcomes: success, an unknown error, or no license for the source.
 */
namespace Services.Translation
{
    public enum TranslationResultStatus
    {
        Success,
        UnknownError,
        NoLicenseForSource
    }
}
