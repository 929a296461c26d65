/*
 * Holds a shared sentinel confidence score, int.MinValue, which sorts below every real score.
 */
namespace Common.Translation
{
    public static class TranslationConstants
    {
        public static readonly int NotFoundConfidenceScore = int.MinValue;
    }
}
