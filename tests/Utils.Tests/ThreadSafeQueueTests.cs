using System.Threading.Tasks;
using Xunit;

namespace Utils.Tests
{
    public class ThreadSafeQueueTests
    {
        private const int Wait = 200;

        [Fact]
        public void Items_ComeOutInTheOrderTheyWentIn()
        {
            var queue = new ThreadSafeQueue<string>(3);
            queue.Enqueue("a");
            queue.Enqueue("b");
            queue.Enqueue("c");

            Assert.Equal("a", queue.Dequeue());
            Assert.Equal("b", queue.Dequeue());
            Assert.Equal("c", queue.Dequeue());
        }

        [Fact]
        public async Task Enqueue_BlocksWhileFullUntilADequeueMakesRoom()
        {
            var queue = new ThreadSafeQueue<string>(1);
            queue.Enqueue("first");

            var blocked = Task.Run(() => queue.Enqueue("second"));
            Assert.NotSame(blocked, await Task.WhenAny(blocked, Task.Delay(Wait)));

            Assert.Equal("first", queue.Dequeue());
            Assert.Same(blocked, await Task.WhenAny(blocked, Task.Delay(5000)));
            Assert.Equal("second", queue.Dequeue());
        }

        [Fact]
        public async Task Dequeue_BlocksWhileEmptyUntilAnItemArrives()
        {
            var queue = new ThreadSafeQueue<string>(2);

            var waiting = Task.Run(() => queue.Dequeue());
            Assert.NotSame(waiting, await Task.WhenAny(waiting, Task.Delay(Wait)));

            queue.Enqueue("late");
            Assert.Same(waiting, await Task.WhenAny(waiting, Task.Delay(5000)));
            Assert.Equal("late", await waiting);
        }
    }
}
