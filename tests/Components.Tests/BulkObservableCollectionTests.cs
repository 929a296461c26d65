using System.Collections.Generic;
using Components.Collection;
using Xunit;

namespace Components.Tests
{
    public class BulkObservableCollectionTests
    {
        [Fact]
        public void AddRange_AndRemoveRange_EachTellListenersOnceWithAReset()
        {
            var collection = new BulkObservableCollection<int> { 1 };
            var events = new List<string>();
            collection.CollectionChanged += (s, e) => events.Add(e.Action.ToString());

            collection.AddRange(new[] { 2, 3 });
            Assert.Equal(new[] { "Reset" }, events);

            collection.RemoveRange(new[] { 1 });
            Assert.Equal(new[] { 2, 3 }, collection);
            Assert.Equal(new[] { "Reset", "Reset" }, events);
        }
    }
}
