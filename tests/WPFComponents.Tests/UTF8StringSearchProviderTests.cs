using System;
using System.Linq;
using System.Reflection;
using System.Text;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Xunit;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.Tests
{
    public class UTF8StringSearchProviderTests
    {
        [Fact]
        public void ATermWithAFourByteCharacterIsFound()
        {
            var provider = (ISearchProvider)Activator.CreateInstance(typeof(StringSearchConfiguration).Assembly
                .GetType("WPFComponents.DataDisplay.Hex.Search.Data.Providers.UTF8StringSearchProvider"), true);
            // The configuration goes into the marked field, as the search dialog does.
            provider.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(f => f.IsDefined(typeof(SearchConfigurationInstanceAttribute), false))
                .SetValue(provider, new StringSearchConfiguration { Term = "a\U0001F600b", CaseSensitive = true });
            provider.Init();

            var buffer = Encoding.UTF8.GetBytes("x a\U0001F600b y");
            var results = new SearchResultCollection();
            provider.Search(buffer, buffer.Length, 0, 0, results);

            Assert.Equal(new[] { "2/6/a\U0001F600b" }, results.Select(r => r.Offset + "/" + r.Length + "/" + r.Value));
        }
    }
}
