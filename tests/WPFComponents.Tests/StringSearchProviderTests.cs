using System;
using System.Linq;
using System.Reflection;
using System.Text;
using WPFComponents.DataDisplay.Hex.Search.Configurations;
using Xunit;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.Tests
{
    public class StringSearchProviderTests
    {
        /// <summary>
        /// Runs the named provider of WPFComponents.DataDisplay.Hex.Search.Data.Providers over the
        /// buffer, case-sensitively, and gives each result as offset/length/value.
        /// </summary>
        private static string[] Search(string providerName, string term, byte[] buffer)
        {
            var provider = (ISearchProvider)Activator.CreateInstance(typeof(StringSearchConfiguration).Assembly
                .GetType("WPFComponents.DataDisplay.Hex.Search.Data.Providers." + providerName), true);
            // The configuration goes into the marked field, as the search dialog does.
            provider.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(f => f.IsDefined(typeof(SearchConfigurationInstanceAttribute), false))
                .SetValue(provider, new StringSearchConfiguration { Term = term, CaseSensitive = true });
            provider.Init();

            var results = new SearchResultCollection();
            provider.Search(buffer, buffer.Length, 0, 0, results);
            return results.Select(r => r.Offset + "/" + r.Length + "/" + r.Value).ToArray();
        }

        [Fact]
        public void Utf8_ATermWithAFourByteCharacterIsFound()
        {
            Assert.Equal(new[] { "2/6/a\U0001F600b" },
                         Search("UTF8StringSearchProvider", "a\U0001F600b", Encoding.UTF8.GetBytes("x a\U0001F600b y")));
        }

        [Fact]
        public void Unicode_LittleEndianTextIsFoundWhereItStarts()
        {
            Assert.Equal(new[] { "4/10/hello" },
                         Search("UnicodeStringSearchProvider", "hello", Encoding.Unicode.GetBytes("a hello b")));
        }
    }
}
