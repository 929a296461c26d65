using System.Collections.Generic;
using LorroTix.Filters;
using Xunit;

namespace LorroTix.Tests
{
    public class FilterTests
    {
        private class MinimumFilter : Filter
        {
            private int _minimum;

            public int Minimum
            {
                get { return _minimum; }
                set { _minimum = value; RaisePropertyChanged("Minimum"); }
            }

            public override bool PassesFilter(object item)
            {
                return (int)item >= _minimum;
            }
        }

        [Fact]
        public void FilterGroup_PassesAnItemOnlyWhenEveryMemberDoes()
        {
            var group = new FilterGroup();
            Assert.True(group.PassesFilter(1));

            group.Filters.Add(new MinimumFilter { Minimum = 2 });
            group.Filters.Add(new MinimumFilter { Minimum = 5 });

            Assert.False(group.PassesFilter(3));
            Assert.True(group.PassesFilter(5));
        }

        [Fact]
        public void FilterGroup_ReportsChangesOfItsMembersOnlyWhileTheyBelong()
        {
            var member = new MinimumFilter();
            var group = new FilterGroup();
            group.Filters.Add(member);
            var changes = new List<string>();
            group.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            member.Minimum = 3;
            group.Filters.Clear();
            member.Minimum = 4;

            Assert.Equal(new[] { "Filters" }, changes);
        }
    }
}
