using System;
using System.Collections.Generic;
using System.Linq;
using Services.WatchLists;
using Xunit;

namespace Services.Tests
{
    public class WatchListTests
    {
        public WatchListTests()
        {
            TestEnvironment.Ensure();
        }

        private static WatchListItem NewList(string name, params string[] values)
        {
            var list = new WatchListItem
            {
                Id = Guid.NewGuid(),
                WatchListGuid = Guid.NewGuid(),
                Name = name,
                CreationDate = "2024-05-01 10:00",
                SelectedViewTags = "SMS;Chat",
                IsLoadedAutomatic = "False",
                SelectedToRun = "True",
                Description = "test list"
            };
            list.Entries = values.Select(v => NewEntry(list, v)).ToList();
            return list;
        }

        private static WatchListItemEntry NewEntry(WatchListItem list, string value)
        {
            return new WatchListItemEntry
            {
                Id = Guid.NewGuid(),
                WatchListGuid = list.WatchListGuid,
                EntryValue = value,
                MatchCase = "False",
                FindWholeWordOnly = "True",
                ColorString = "#FFFF0000"
            };
        }

        private static IEnumerable<string> Values(WatchListItem list)
        {
            return list.Entries.Select(e => e.EntryValue).OrderBy(v => v);
        }

        [Fact]
        public void AWatchListIsSavedChangedReadBackAndRemoved()
        {
            WatchListItem list = NewList("Suspects", "alice", "bob");
            Assert.True(WatchListsService.Save(list));

            WatchListItem read = WatchListsService.LoadByGuid(list.WatchListGuid);
            Assert.Equal("Suspects", read.Name);
            Assert.Equal("SMS;Chat", read.SelectedViewTags);
            Assert.Null(read.ModifiedDate);
            Assert.Equal(new[] { "alice", "bob" }, Values(read));
            Assert.Equal("#FFFF0000", read.Entries[0].ColorString);
            Assert.Equal("Suspects", WatchListsService.Descriptors.Single(d => d.Id == list.WatchListGuid).Name);

            // Saving again replaces the list and its entries; the menu shows long names cut to 30
            // characters.
            list.Name = "Persons of interest in the harbour case";
            list.ModifiedDate = "2024-05-02 09:30";
            list.Entries = new List<WatchListItemEntry> { NewEntry(list, "carol") };
            Assert.True(WatchListsService.Save(list));

            read = WatchListsService.LoadByGuid(list.WatchListGuid);
            Assert.Equal("Persons of interest in the harbour case", read.Name);
            Assert.Equal("2024-05-02 09:30", read.ModifiedDate);
            Assert.Equal(new[] { "carol" }, Values(read));
            Assert.Equal("Persons of interest in the har ...", WatchListsService.Descriptors.Single(d => d.Id == list.WatchListGuid).Name);

            Assert.True(WatchListsService.Delete(list.WatchListGuid));
            Assert.Null(WatchListsService.LoadByGuid(list.WatchListGuid));
            Assert.DoesNotContain(WatchListsService.Descriptors, d => d.Id == list.WatchListGuid);
        }

        [Fact]
        public void SavingAllKeepsExactlyTheGivenListsAndBlankEntriesAreLeftOut()
        {
            Assert.True(WatchListsService.Save(NewList("Earlier", "x")));
            WatchListItem first = NewList("First", "one", "");
            WatchListItem second = NewList("Second", "two", "three");

            Assert.True(WatchListsService.SaveAll(new List<WatchListItem> { first, second }));

            List<WatchListItem> all = WatchListsService.LoadFromDb().ToList();
            Assert.Equal(new[] { "First", "Second" }, all.Select(l => l.Name).OrderBy(n => n));
            Assert.Equal(new[] { "one" }, Values(all.Single(l => l.Name == "First")));
            Assert.Equal(new[] { "three", "two" }, Values(all.Single(l => l.Name == "Second")));
            Assert.Equal(new[] { "First", "Second" }, WatchListsService.Descriptors.Select(d => d.Name));

            Assert.True(WatchListsService.DeleteAll());
            Assert.Empty(WatchListsService.LoadFromDb());
        }

        [Fact]
        public void SavingAListWithABlankEntryAgainReplacesItsEntries()
        {
            WatchListItem list = NewList("Blank", "one", "");
            Assert.True(WatchListsService.Save(list));
            Assert.True(WatchListsService.Save(list));
            Assert.Equal(new[] { "one" }, Values(WatchListsService.LoadByGuid(list.WatchListGuid)));
            Assert.True(WatchListsService.Delete(list.WatchListGuid));
        }

        [Fact]
        public void AFailedSaveLeavesTheStoredListAsItWas()
        {
            WatchListItem list = NewList("Kept", "x");
            Assert.True(WatchListsService.Save(list));

            // The old row is deleted inside the transaction before the insert fails on the missing
            // creation date, so the rollback must bring it back.
            list.Name = "Lost";
            list.CreationDate = null;
            Assert.False(WatchListsService.Save(list));

            WatchListItem read = WatchListsService.LoadByGuid(list.WatchListGuid);
            Assert.Equal("Kept", read.Name);
            Assert.Equal("Kept", WatchListsService.Descriptors.Single(d => d.Id == list.WatchListGuid).Name);
            Assert.True(WatchListsService.Delete(list.WatchListGuid));
        }
    }
}
