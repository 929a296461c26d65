using System;
using System.Collections.Generic;
using System.Threading;
using LorroTix.Collections.Weak;
using Xunit;

namespace LorroTix.Tests
{
    public class WeakCollectionTests
    {
        [Fact]
        public void WeakKeyDictionary_FindsEntriesByKeyAndRefusesADuplicate()
        {
            var key = new object();
            var dictionary = new WeakKeyDictionary<object, string>();

            dictionary.Add(key, "value");

            Assert.True(dictionary.ContainsKey(key));
            Assert.False(dictionary.ContainsKey(new object()));
            Assert.Equal("value", dictionary[key]);
            Assert.Throws<ArgumentException>(() => dictionary.Add(key, "other"));
            Assert.True(dictionary.Remove(key));
            Assert.False(dictionary.ContainsKey(key));
            Assert.Throws<KeyNotFoundException>(() => dictionary[key]);
        }

        [Fact]
        public void WeakHashSet_ComparesItemsByEquality()
        {
            var set = new WeakHashSet<string>();
            string first = new string('x', 3);
            string equal = new string('x', 3);

            Assert.True(set.Add(first));
            Assert.False(set.Add(equal));
            Assert.True(set.Contains(equal));
            Assert.Equal(1, set.Count);
            Assert.True(set.Remove(equal));
            Assert.False(set.Contains(first));
        }

        [Fact]
        public void WeakHashSet_DropsItemsThatWereCollected()
        {
            var set = new WeakHashSet<object>();
            var kept = new object();
            set.Add(kept);
            // Added on a thread that then ends, so no stale stack slot of this one keeps them.
            var thread = new Thread(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    set.Add(new object());
                }
            });
            thread.Start();
            thread.Join();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // The runtime may still see a stray reference to one or two; most must be gone.
            Assert.InRange(set.Count, 1, 10);
            Assert.True(set.Contains(kept));
            GC.KeepAlive(kept);
        }
    }
}
