using System;
using System.Linq;
using System.Reflection;
using System.Text;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Xunit;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.Tests
{
    public class UnicodeStringSearchProviderTests
    {
        [Fact]
        public void LittleEndianTextIsFoundWhereItStarts()
        {
            var provider = (ISearchProvider)Activator.CreateInstance(typeof(StringSearchConfiguration).Assembly
                .GetType("WPFComponents.DataDisplay.Hex.Search.Data.Providers.UnicodeStringSearchProvider"), true);
            // The configuration goes into the marked field, as the search dialog does.
            provider.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(f => f.IsDefined(typeof(SearchConfigurationInstanceAttribute), false))
                .SetValue(provider, new StringSearchConfiguration { Term = "hello", CaseSensitive = true });
            provider.Init();

            var buffer = Encoding.Unicode.GetBytes("a hello b");
            var results = new SearchResultCollection();
            provider.Search(buffer, buffer.Length, 0, 0, results);

            Assert.Equal(new[] { "4/10/hello" }, results.Select(r => r.Offset + "/" + r.Length + "/" + r.Value));
        }
    }
}
