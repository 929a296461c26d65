using System.Linq;
using WPFComponents.Services.SaveSearchEntriesService;
using Xunit;

namespace WPFComponents.Tests
{
    public class SavedSearchEntriesServiceTests
    {
        [Fact]
        public void TakingOnlyTheFirstResultOfASaveKeepsTheEarlierSearches()
        {
            var service = new SavedSearchEntriesService();
            service.SaveSearchString("first").ToList();
            service.SaveSearchString("second").ToList();

            Assert.Equal("third", service.SaveSearchString("third").First());

            Assert.Equal(new[] { "third", "second", "first" }, service.GetSearchStrings(SavedSearchEntryCategory.TableSearch));
        }
    }
}
