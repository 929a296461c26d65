/*
 * A bounded blocking queue shared between threads: one semaphore counts free slots, the other
 * counts stored items, and a lock on the instance guards the inner queue. Enqueue blocks while the
 * queue is full and Dequeue blocks while it is empty, and each releases the other's semaphore
 * after its change.
 */
using System.Collections.Generic;
using System.Threading;

namespace Utils
{
    class ThreadSafeQueue<T> where T : class
    {
        private readonly Queue<T> _queue;
        private readonly SemaphoreSlim _enqueueSemaphore;
        private readonly SemaphoreSlim _dequeueSemaphore;

        // constructor
        public ThreadSafeQueue(int maxSize)
        {
            _queue = new Queue<T>();
            _enqueueSemaphore = new SemaphoreSlim(maxSize);
            _dequeueSemaphore = new SemaphoreSlim(0);
        }

        public void Enqueue(T item)
        {
            _enqueueSemaphore.Wait();
            lock (this)
            {
                _queue.Enqueue(item);
            }
            // Released only after the item is in the queue, so a woken Dequeue always finds one to
            // take.
            _dequeueSemaphore.Release();
        }

        public T Dequeue()
        {
            T item = default(T);

            _dequeueSemaphore.Wait();
            lock (this)
            {
                item = _queue.Dequeue();
            }
            _enqueueSemaphore.Release();

            return item;
        }
    }

    class TerminatorTask : ITask
    {
    }

    class TerminatorResult : IResult
    {
    }
}
