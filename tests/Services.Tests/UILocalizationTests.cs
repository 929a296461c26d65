using System.IO;
using System.Linq;
using Services.Application;
using Services.Configuration;
using Services.UILocalization;
using Xunit;

namespace Services.Tests
{
    public class UILocalizationTests
    {
        public UILocalizationTests()
        {
            TestEnvironment.Ensure();
        }

        private static string SetupFilePath
        {
            get { return Path.Combine(ApplicationService.RunPath, "selectedlanguage.txt"); }
        }

        private static void StoreLanguage(string code)
        {
            ConfigurationService.GetSection<UILocalizationConfiguration>().LanguageCode = code;
            ConfigurationService.Save();
        }

        private static string StoredLanguage()
        {
            var stored = new UILocalizationConfiguration();
            stored.InitializeProperties(true);
            return stored.LanguageCode;
        }

        [Fact]
        public void TheShippedListOffersEnglish()
        {
            LanguageEntry language = UILocalizationService.GetSupportedLanguages(false).Single();
            Assert.Equal("en", language.LanguageCode);
            Assert.Equal("English", language.Name);
            Assert.Null(language.Icon);
        }

        [Fact]
        public void TheLanguageChosenAtSetupIsStoredOnceAndThenUsed()
        {
            StoreLanguage("de");
            File.Copy(Path.Combine(TestEnvironment.OutputFolder, "selectedlanguage.txt"), SetupFilePath, true);

            UILocalizationService.Initialize();
            Assert.Equal("en", UILocalizationService.CurrentCultureInfo.Name);
            Assert.Equal("en", StoredLanguage());
            Assert.False(File.Exists(SetupFilePath));

            // Without a setup file the stored choice stands.
            StoreLanguage("de");
            UILocalizationService.Initialize();
            Assert.Equal("de", UILocalizationService.CurrentCultureInfo.Name);
        }

        [Fact]
        public void ASetupLanguageNotOnTheListChangesNothingButIsReadOnlyOnce()
        {
            StoreLanguage("de");
            File.WriteAllText(SetupFilePath, "Klingon\n");

            UILocalizationService.Initialize();
            Assert.Equal("de", UILocalizationService.CurrentCultureInfo.Name);
            Assert.Equal("de", StoredLanguage());
            Assert.False(File.Exists(SetupFilePath));
        }
    }
}
