using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Utils.Collections;
using Utils.Types;
using Xunit;

namespace Utils.Tests
{
    public class ObservableSortedListTests
    {
        [Fact]
        public void Inserts_KeepComparerOrderAndARangeIsReportedAsOneAdd()
        {
            var list = new ObservableSortedList<TimeStamp>(Comparer<TimeStamp>.Default);
            var events = 0;
            list.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Add) events++; };
            var first = TimeStamp.FromUnixTime(300);

            list.Add(TimeStamp.FromUnixTime(500));
            list.Add(first);
            list.AddRange(new[] { TimeStamp.FromUnixTime(400), TimeStamp.FromUnixTime(100), TimeStamp.FromUnixTime(300) });

            Assert.Equal(new uint[] { 100, 300, 300, 400, 500 }, list.Select(t => (uint)(t.Value.ToUnixTimeSeconds())));
            Assert.Same(first, list[1]);
            Assert.Equal(3, events);
        }
    }
}
