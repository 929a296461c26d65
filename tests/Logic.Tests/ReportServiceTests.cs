using System.Collections.Generic;
using System.Linq;
using Data.Files;
using Data.Models;
using Logic.Services.Reports;
using ReportBase.ReportSet;
using Xunit;

namespace Logic.Tests
{
    [Collection("Program")]
    public class ReportServiceTests
    {
        [Fact]
        public void ModelGroupHoldsTheIncludedItemsAndCountsAllOfThem()
        {
            var intact = new SMS();
            var deleted = new SMS { Deleted = DeletedState.Deleted };
            var excluded = new SMS { Deleted = DeletedState.Deleted };
            var all = new List<object> { intact, deleted, excluded };

            var group = ReportService.GetModelGroup("Messages", typeof(SMS), all, all.Where(o => o != excluded));

            Assert.IsType<SetGroup<SMS>>(group);
            Assert.Equal("Messages", group.Name);
            Assert.Equal(typeof(SMS), group.Type);
            Assert.Equal(new[] { intact, deleted }, group.Cast<SMS>());
            Assert.Equal(2, group.Count);
            Assert.Equal(3, group.Total);
            Assert.Equal(2, group.TotalDeleted);
        }

        [Fact]
        public void SetGivesTheItemsOfItsActiveGroupsOnly()
        {
            var sms = new SMS();
            var active = ReportService.GetModelGroup("Messages", typeof(SMS), new object[] { sms }, new object[] { sms });
            var note = new Note();
            var inactive = ReportService.GetModelGroup("Notes", typeof(Note), new object[] { note }, new object[] { note });
            inactive.Active = false;

            var set = new Set(null, new[] { active, inactive });

            Assert.Equal(new[] { sms }, set.Get<SMS>());
            Assert.True(set.HasData<SMS>());
            Assert.False(set.HasData<Note>());
            Assert.Equal(new[] { "Messages" }, set.ModelGroups.Select(g => g.Name));
            Assert.Equal(new[] { "Messages", "Notes" }, set.AllModelGroups.Select(g => g.Name));
            Assert.Empty(set.ActiveTaggedNodeGroups);
        }
    }
}
