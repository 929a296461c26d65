using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Common.Translation;
using DraroVex;
using Xunit;
using Zalvetor.Logger;

namespace DraroVex.Tests
{
    /// <summary>
    /// Points the registry setting at a free loopback port and starts the stand-in server there.
    /// </summary>
    public class TranslationServerFixture : IDisposable
    {
        private readonly TranslationServer.Server _server;

        public TranslationServerFixture()
        {
            _server = TranslationServerHost.Start();
            Manager = new TranslationManager(new GalneTorPremiumTextTranslator(LoggerService.GetLogger("Translation")));
        }

        public TranslationManager Manager { get; private set; }

        public void Dispose()
        {
            _server.Dispose();
        }
    }

    public class TranslationTests : IClassFixture<TranslationServerFixture>
    {
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de");
        private static readonly CultureInfo French = CultureInfo.GetCultureInfo("fr");
        private readonly TranslationManager _manager;

        public TranslationTests(TranslationServerFixture fixture)
        {
            _manager = fixture.Manager;
        }

        private TranslationResult Translate(string text, CultureInfo source, CultureInfo target)
        {
            var task = _manager.TranslateAsync(CancellationToken.None, text, source, target);
            if (task.Status == System.Threading.Tasks.TaskStatus.Created)
            {
                task.Start();
            }
            return task.Result;
        }

        [Fact]
        public void TranslatesOneTextAndDetectsItsLanguage()
        {
            TranslationResult result = Translate("Hello world, good morning", English, German);
            Assert.Equal(TranslationResultState.Success, result.State);
            Assert.Equal("Hallo welt, gut morgen", result.Single().Translation);

            TranslationResult detected = Translate("Hallo Welt", CultureInfo.InvariantCulture, English);
            Assert.Equal("Hello World", detected.Single().Translation);
            Assert.Equal("de", detected.DetectedLanguage.Name);
        }

        [Fact]
        public void TranslatesABatchWithProgressAndStopsWhenCancelled()
        {
            var texts = new[] { "yes", "no", "phone" }.Select((t, i) => new ItemWithRequestId<string>(i, t)).ToList();
            List<double> reports = new List<double>();
            var task = _manager.TranslateAsync(CancellationToken.None, new SynchronousProgress(reports), texts, English, French);
            task.Start();

            Assert.Equal(new[] { "oui", "non", "téléphone" }, task.Result.Results.Select(r => r.Item.Single().Translation));
            Assert.Equal(new[] { 0.25, 0.5, 0.75 }, reports);

            CancellationTokenSource cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            var none = _manager.TranslateAsync(cancelled.Token, new SynchronousProgress(reports), texts, English, French);
            Assert.Throws<InvalidOperationException>(() => none.Start());
            Assert.True(none.IsCanceled);
        }

        [Fact]
        public void ListsTheInstalledLanguages()
        {
            var languages = _manager.LanguageManager.GetInstalledLanguages().Select(l => l.Language.Name).OrderBy(n => n);
            Assert.Equal(new[] { "de", "en", "fr" }, languages);
        }

        [Fact]
        public void AnswersUnsupportedPairsBlankTextAndSameLanguageWithTheirStates()
        {
            Assert.Equal(TranslationResultState.LanguagePairNotSupported, Translate("gut", German, French).State);
            Assert.Equal(TranslationResultState.NoTranslationRequired, Translate("hello", English, English).State);
            Assert.Equal(TranslationResultState.SourceLanguageNotSpecified, Translate("xyzzy", CultureInfo.InvariantCulture, English).State);
            Assert.Equal(TranslationResultState.NoTranslationRequired, Translate("  ", English, German).State);
        }

        private class SynchronousProgress : IProgress<double>
        {
            private readonly List<double> _reports;

            public SynchronousProgress(List<double> reports)
            {
                _reports = reports;
            }

            public void Report(double value)
            {
                _reports.Add(value);
            }
        }
    }
}
