using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Collections;
using Xunit;

namespace Common.WPF.Services.Tests
{
    /// <summary>
    /// The two queues behind the thumbnail workers: requests waited for and handed out in order,
    /// pending store requests found by image id until they are written.
    /// </summary>
    public class BlockCollectionsTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private class Request
        {
            public Request(string id) { Id = id; }
            public string Id { get; private set; }
        }

        [Fact]
        public void BlockQueue_HandsOutInOrder_WaitsWhenEmpty_AndEndsWhenCompleted()
        {
            var queue = new BlockQueue<string>();
            var empty = new AutoResetEvent(false);
            queue.OnEmpty += () => empty.Set();
            queue.Add("a");
            queue.Add("b");

            Assert.Equal("a", queue.GetNext());
            Assert.Equal("b", queue.GetNext());

            // An empty queue makes the reader wait, and tells OnEmpty so before it does.
            var next = Task.Run(() => queue.GetNext());
            Assert.True(empty.WaitOne(Wait));
            Assert.False(next.Wait(100));
            queue.Add("c");
            Assert.True(next.Wait(Wait));
            Assert.Equal("c", next.Result);

            // Completion releases a waiting reader with null, and later reads end at once.
            var last = Task.Run(() => queue.GetNext());
            Assert.True(empty.WaitOne(Wait));
            queue.IsCompleted = true;
            Assert.True(last.Wait(Wait));
            Assert.Null(last.Result);
            queue.Add("dropped");
            Assert.Null(queue.GetNext());
        }

        [Fact]
        public void BlockKeyCollection_KeepsItemsFindableUntilRemoved_InOrder()
        {
            var pending = new BlockKeyCollection<string, Request>(r => r.Id);
            var empty = new AutoResetEvent(false);
            pending.OnEmpty += () => empty.Set();
            var first = new Request("1");
            var second = new Request("2");
            pending.Add(first);
            pending.Add(second);

            Request found;
            Assert.True(pending.TryGetValue("2", out found));
            Assert.Same(second, found);
            Assert.False(pending.TryGetValue("3", out found));

            // Peek hands out the oldest and leaves it findable until it is removed.
            Assert.Same(first, pending.Peek());
            Assert.Same(first, pending.Peek());
            Assert.True(pending.TryGetValue("1", out found));
            Assert.True(pending.Remove(first));
            Assert.False(pending.TryGetValue("1", out found));
            Assert.False(pending.Remove(first));
            Assert.Equal(1, pending.Count);

            // Removing the last item raises OnEmpty, which ends a wait for the store to drain.
            Assert.Same(second, pending.Peek());
            Assert.True(pending.Remove(second));
            Assert.True(empty.WaitOne(0));
            Assert.Equal(0, pending.Count);
        }

        [Fact]
        public void BlockKeyCollection_PeekWaitsForAnItem_AndEndsWithNullWhenCompleted()
        {
            var pending = new BlockKeyCollection<string, Request>(r => r.Id);
            var empty = new AutoResetEvent(false);
            pending.OnEmpty += () => empty.Set();

            var peek = Task.Run(() => pending.Peek());
            Assert.True(empty.WaitOne(Wait));
            Assert.False(peek.Wait(100));
            var request = new Request("x");
            pending.Add(request);
            Assert.True(peek.Wait(Wait));
            Assert.Same(request, peek.Result);

            pending.Remove(request);
            var end = Task.Run(() => pending.Peek());
            Assert.True(empty.WaitOne(Wait));
            pending.IsCompleted = true;
            Assert.True(end.Wait(Wait));
            Assert.Null(end.Result);
        }
    }
}
