using System.Linq;
using System.Windows.Forms;
using Components.FilterableVirtualListView;
using Components.Search;
using Xunit;

namespace Components.Tests
{
    public class FilterableListTests
    {
        private static FilterableVirtualListViewControl NewList(params string[][] rows)
        {
            var list = new FilterableVirtualListViewControl();
            list.Columns.Add("a");
            list.Columns.Add("b");
            foreach (var row in rows)
                list.Add(new ListViewItem(row));
            return list;
        }

        private static string Shown(FilterableVirtualListViewControl list)
        {
            return string.Join(",", Enumerable.Range(0, list.Count).Select(i => list[i].Text));
        }

        [Fact]
        public void Filter_MatchesAnySubItemIgnoringCase_WithAndOrConditions_AndEmptyRestoresAll()
        {
            using (var list = NewList(new[] { "Apple", "red" }, new[] { "Banana", "yellow" }, new[] { "Cherry", "Red" }))
            {
                var counts = new System.Collections.Generic.List<string>();
                list.ItemsCountChanged += (s, e) => counts.Add(e.CurrentCount + "/" + e.WholeDataCount);

                list.OnFilterChange(list, new FilterListEventArgs("RED"));
                Assert.Equal("Apple,Cherry", Shown(list));

                list.OnFilterChange(list, new FilterListEventArgs("red && cher"));
                Assert.Equal("Cherry", Shown(list));

                list.OnFilterChange(list, new FilterListEventArgs("apple || yellow"));
                Assert.Equal("Apple,Banana", Shown(list));

                list.OnFilterChange(list, new FilterListEventArgs("&&||"));
                Assert.Equal("", Shown(list));

                list.OnFilterChange(list, new FilterListEventArgs(""));
                Assert.Equal("Apple,Banana,Cherry", Shown(list));
                Assert.Equal(new[] { "2/3", "1/3", "2/3", "0/3", "3/3" }, counts);
            }
        }

        [Fact]
        public void WhileFiltering_AddsAreKeptForLater_AndRemovesAndClearsAreNotUndoneByClearingTheFilter()
        {
            using (var list = NewList(new[] { "one", "x" }, new[] { "two", "y" }))
            {
                list.OnFilterChange(list, new FilterListEventArgs("o"));
                list.AddRange(new[] { new ListViewItem("four"), new ListViewItem("five") });
                Assert.Equal("one,two,four", Shown(list));

                list.Remove(list[0]);
                list.OnFilterChange(list, new FilterListEventArgs(""));
                Assert.Equal("two,four,five", Shown(list));

                list.OnFilterChange(list, new FilterListEventArgs("f"));
                list.Clear();
                list.OnFilterChange(list, new FilterListEventArgs(""));
                Assert.Equal("", Shown(list));
            }
        }

        [Fact]
        public void SelectedItems_FollowTheSelectedRows()
        {
            using (var list = NewList(new[] { "one" }, new[] { "two" }, new[] { "three" }))
            {
                list.CreateControl(); // the list keeps a selection once it has a window
                list.SelectedIndices.Add(0);
                list.SelectedIndices.Add(2);
                Assert.Equal(new[] { list[0], list[2] }, list.SelectedItems);
                Assert.True(list.SelectedItems.Contains(list[2]));

                list.SelectedIndices.Remove(0);
                Assert.Equal(new[] { list[2] }, list.SelectedItems);
            }
        }

        [Fact]
        public void SubstringFilter_IgnoresCaseAndSurroundingSpaces_AndNeverMatchesNull()
        {
            Assert.True(Filters.SubstringFilter(" ell ", "HELLO"));
            Assert.False(Filters.SubstringFilter("xyz", "HELLO"));
            Assert.False(Filters.SubstringFilter("a", null));
        }
    }
}
