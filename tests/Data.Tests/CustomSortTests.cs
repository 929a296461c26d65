using System.Collections;
using System.ComponentModel;
using Data.Core;
using Xunit;

namespace Data.Tests
{
    public class CustomSortTests
    {
        private class Row
        {
            public int Number;
        }

        private class ByNumber : CustomSort<Row>
        {
            public override int Compare(Row x, Row y)
            {
                return x.Number.CompareTo(y.Number);
            }
        }

        [CustomSort(typeof(ByNumber))]
        private class SortedRow : Row
        {
        }

        private class SortedSubRow : SortedRow
        {
        }

        [Fact]
        public void SortNamedOnARowType_IsCreatedForItAndItsSubtypes_AndComparesRowsAscendingWhateverTheDirection()
        {
            ICustomSort sort = CustomSortAttribute.CreateSort(typeof(SortedSubRow));
            sort.Direction = ListSortDirection.Descending;
            IComparer comparer = sort;

            Assert.IsType<ByNumber>(sort);
            Assert.NotSame(sort, CustomSortAttribute.CreateSort(typeof(SortedRow)));
            Assert.True(comparer.Compare(new Row { Number = 1 }, new Row { Number = 2 }) < 0);
        }

        [Fact]
        public void TypeWithoutSort_GetsNone_AndObjectsOfAnotherTypeCompareAsEqual()
        {
            IComparer comparer = new ByNumber();

            Assert.Null(CustomSortAttribute.CreateSort(typeof(Row)));
            Assert.Equal(0, comparer.Compare("a", new Row()));
            Assert.Equal(0, comparer.Compare(new Row(), null));
        }
    }
}
