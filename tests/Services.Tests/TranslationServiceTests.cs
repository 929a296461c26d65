using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Practices.Prism.Events;
using Services.Configuration;
using Services.Translation;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace Services.Tests
{
    /// <summary>
    /// Starts the stand-in translation server on a free loopback port, as its registry setting
    /// names it, and initializes the translation service against it.
    /// </summary>
    public class TranslationFixture : IDisposable
    {
        private readonly TranslationServer.Server _server;

        public TranslationFixture()
        {
            TestEnvironment.Ensure();
            _server = TranslationServerHost.Start();

            TranslationService.Initialize();
            // Initialize first asks Windows to start the translation service; Mono has no service
            // control, so the check fails and Initialize stops there. The job goes on from the
            // call after that check: translation is available, and the field list is read from the
            // embedded Translation.Fields.xml into the service's table, as Initialize reads it.
            ServiceUnavailableBeforeRun = !TranslationService.CanTranslate;
            Type service = typeof(TranslationService);
            service.GetField("_canTranslate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var fields = (Dictionary<string, HashSet<string>>)service.GetField("FieldsToTranslate", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var stream = (Stream)service.GetMethod("GetFieldsXmlStream", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            foreach (XElement element in XDocument.Load(stream).Descendants("Fields"))
            {
                fields.Add(element.Attribute("OwnerType").Value, new HashSet<string>(element.Elements("Field").Select(f => f.Attribute("Name").Value)));
            }
        }

        public bool ServiceUnavailableBeforeRun { get; private set; }

        public void Dispose()
        {
            _server.Dispose();
        }
    }

    public class TranslationServiceTests : IClassFixture<TranslationFixture>
    {
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de");
        private readonly TranslationFixture _fixture;
        private readonly List<TranslationChangedEventArgs> _changes = new List<TranslationChangedEventArgs>();

        public TranslationServiceTests(TranslationFixture fixture)
        {
            _fixture = fixture;
            ServiceManager.Get<IEventAggregator>().GetEvent<TranslationChangedEvent>().Subscribe(_changes.Add, ThreadOption.PublisherThread, true);
        }

        private class Item : ITranslatable
        {
            public Guid Id { get; set; }
            public Dictionary<ITranslatable, List<KeyValuePair<string, string>>> Fields { get; set; }
            public void RaiseTranslationChanged() { }
            public bool ShouldTranslate() { return true; }
            public Dictionary<ITranslatable, List<KeyValuePair<string, string>>> GetFieldsToTranslate() { return Fields; }
        }

        [Fact]
        public void TheEmbeddedFieldListNamesTheFieldsToTranslate()
        {
            Assert.True(TranslationService.ShouldTranslate("SMS"));
            Assert.True(TranslationService.ShouldTranslate("SMS", "Body"));
            Assert.False(TranslationService.ShouldTranslate("SMS", "Folder"));
            Assert.True(TranslationService.ShouldTranslate("Note", "Title"));
            Assert.False(TranslationService.ShouldTranslate("Contact"));
            Assert.False(TranslationService.ShouldTranslate("Contact", "Name"));
        }

        [Fact]
        public void FieldsAreTranslatedByTheServerButTheReaderLicenceKeepsTheResult()
        {
            Assert.True(_fixture.ServiceUnavailableBeforeRun);
            Guid owner = Guid.NewGuid(), body = Guid.NewGuid(), other = Guid.NewGuid();
            var requests = new[]
            {
                new TranslationRequest(owner, body, "Body", "Hello world", English, German),
                new TranslationRequest(owner, other, "Subject", "Xyzzy", English, German)
            };
            var progress = new Progress<double>();
            IEnumerable<TranslationRequestResult> results = null;
            var done = new ManualResetEventSlim();
            TranslationService.Translate(requests, progress, CancellationToken.None, r => { results = r; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));

            // "Xyzzy" comes back unchanged and gets no result; "Hello world" is translated, but the
            // reader edition licenses no translation language, so nothing is marked translated.
            TranslationRequestResult result = results.Single();
            Assert.Same(requests[0], result.TranslationRequest);
            Assert.Equal(TranslationResultStatus.NoLicenseForSource, result.TranslationResultStatus);
            Assert.Empty(TranslationService.GetLicensedLanguages());
            Assert.False(TranslationService.IsTranslated(owner));
            TranslationData data = TranslationService.GetTranslationData(body, "Body");
            Assert.False(data.IsTranslated);
            Assert.Null(data.TranslatedText);
            Assert.Equal(German, data.TargetLanguage);
            Assert.Empty(_changes.Last().Owners);
        }

        [Fact]
        public void AStoppedTranslationStillCallsBackAndKeepsNoPlaceholder()
        {
            Guid field = Guid.NewGuid();
            var requests = new[] { new TranslationRequest(Guid.NewGuid(), field, "Body", "Hello world", English, German) };
            IEnumerable<TranslationRequestResult> results = null;
            var done = new ManualResetEventSlim();
            TranslationService.Translate(requests, new Progress<double>(), new CancellationToken(true), r => { results = r; done.Set(); });

            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Null(results);
            Assert.Null(TranslationService.GetTranslationData(field, "Body"));
        }

        [Fact]
        public void ImportedTranslationsAreShownUntilTheyAreDeleted()
        {
            Guid owner = Guid.NewGuid(), field = Guid.NewGuid();
            var item = new Item { Id = owner };
            var inner = new Item { Id = field };
            item.Fields = new Dictionary<ITranslatable, List<KeyValuePair<string, string>>> { { inner, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Body", "Hallo") } } };
            Assert.True(TranslationService.CanTranslateItems(new[] { item }));

            TranslationService.ImportTranslationData(field, "Body", new TranslationData { IsTranslated = true, TranslatedText = "Hello", OwnerID = owner, SourceLanguage = German, TargetLanguage = English });
            Assert.True(TranslationService.IsTranslated(owner));
            Assert.True(TranslationService.IsTranslated(field));
            Assert.Equal("Hello", TranslationService.GetTranslationData(field, "Body").TranslatedText);
            Assert.False(TranslationService.CanTranslateItems(new[] { item }));
            // Whether the original shows first follows the Views setting.
            Assert.Equal(!ConfigurationService.GetSection<ViewsConfiguration>().ShowTranslationByDefault, TranslationService.GetItemTranslationData(owner).ShowOriginal);

            TranslationService.DeleteTranslation(item);
            Assert.False(TranslationService.IsTranslated(owner));
            Assert.False(TranslationService.IsTranslated(field));
            Assert.Null(TranslationService.GetTranslationData(field, "Body"));
            Assert.Equal(new[] { owner, field }, _changes.Last().Others.OrderBy(g => g == owner ? 0 : 1));
        }
    }
}
