/*
 * Per-item display state; ShowOriginal starts as the opposite of the configured show-translation
 * default.
 */
namespace Services.Translation
{
    public class ItemTranslationData
    {
        public ItemTranslationData()
        {
            ShowOriginal = !TranslationService.ShowTranslationByDefault;
        }

        public bool ShowOriginal { get; private set; }

        public void SetShowOriginal(bool value)
        {
            ShowOriginal = value;
        }
    }
}
