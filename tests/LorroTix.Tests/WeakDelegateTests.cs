using System;
using System.Threading;
using Xunit;

namespace LorroTix.Tests
{
    public class WeakDelegateTests
    {
        private class Receiver
        {
            public int Calls;

            public void Receive(int value)
            {
                Calls += value;
            }
        }

        [Fact]
        public void StrongDelegate_CallsTheLiveTargetAndIsNullOnceItIsCollected()
        {
            var receiver = new Receiver();
            var weak = new WeakDelegate<Action<int>>(receiver.Receive);

            weak.StrongDelegate(2);
            Assert.Equal(2, receiver.Calls);
            GC.KeepAlive(receiver);

            // Made on a thread that then ends, so no stale stack slot of this one keeps the target.
            WeakDelegate<Action<int>> collected = null;
            var thread = new Thread(() => collected = new WeakDelegate<Action<int>>(new Receiver().Receive));
            thread.Start();
            thread.Join();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Null(collected.StrongDelegate);
        }
    }
}
