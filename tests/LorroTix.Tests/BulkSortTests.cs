using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using LorroTix.Collections;
using LorroTix.Collections.Observables;
using Xunit;

namespace LorroTix.Tests
{
    public class BulkSortTests
    {
        private static readonly IComparer<string> ByFirstLetter =
            Comparer<string>.Create((x, y) => x[0].CompareTo(y[0]));

        [Fact]
        public void Sort_OfAList_KeepsEqualItemsInTheirOrder()
        {
            var list = new List<string> { "c1", "a1", "b1", "a2", "c2", "a3" };

            list.Sort(ByFirstLetter);

            Assert.Equal(new[] { "a1", "a2", "a3", "b1", "c1", "c2" }, list);
        }

        [Fact]
        public void Sort_OfAnObservableCollection_OnlyMovesItems()
        {
            var collection = new ObservableCollection<string> { "c1", "a1", "b1", "a2" };
            var actions = new List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (s, e) => actions.Add(e.Action);

            ((IList<string>)collection).Sort(ByFirstLetter);

            Assert.Equal(new[] { "a1", "a2", "b1", "c1" }, collection);
            Assert.NotEmpty(actions);
            Assert.All(actions, action => Assert.Equal(NotifyCollectionChangedAction.Move, action));
        }

        [Fact]
        public void BulkObservableCollection_Sort_RaisesOneResetAndOnlyWhenSomethingMoved()
        {
            var collection = new BulkObservableCollection<int> { 3, 1, 2 };
            var readOnlyEvents = new List<string>();
            ((INotifyCollectionChanged)collection.AsReadOnly()).CollectionChanged += (s, e) => readOnlyEvents.Add(e.Action.ToString());

            collection.Sort();
            collection.Sort();

            Assert.Equal(new[] { 1, 2, 3 }, collection);
            Assert.Equal(new[] { "Reset" }, readOnlyEvents);
            Assert.Same(collection.AsReadOnly(), collection.AsReadOnly());
        }

        [Fact]
        public void BulkOperation_HoldsEventsUntilTheOutermostOperationEnds()
        {
            var collection = new BulkObservableCollection<int>();
            var events = new List<string>();
            collection.CollectionChanged += (s, e) => events.Add(e.Action.ToString());

            using (BulkOperatorHelper.BulkOperation(collection))
            {
                collection.Add(1);
                using (BulkOperatorHelper.BulkOperation(collection))
                {
                    collection.Add(2);
                }
                Assert.Empty(events);
            }
            collection.Add(3);

            Assert.Equal(new[] { "Reset", "Add" }, events);
        }

        [Fact]
        public void BulkOperation_OnAPlainList_ChangesNothing()
        {
            var list = new List<int> { 1 };

            using (BulkOperatorHelper.BulkOperation(list))
            {
                list.Add(2);
            }

            Assert.Equal(new[] { 1, 2 }, list);
        }
    }
}
