using System;
using System.Threading;

namespace Utils
{
    /// <summary>
    /// Announces the threads started to do work for another thread, so that state kept per thread
    /// can follow the work: (parent, thread) when such a thread is started and when it ends.
    /// </summary>
    public static class WorkThreadEvents
    {
        public static event Action<Thread, Thread> WorkThreadCreatedEvent;

        public static event Action<Thread, Thread> WorkThreadEndedEvent;

        public static void OnWorkThreadCreated(Thread parent, Thread thread)
        {
            var handler = WorkThreadCreatedEvent;
            if (handler != null)
            {
                handler(parent, thread);
            }
        }

        public static void OnWorkThreadEnded(Thread parent, Thread thread)
        {
            var handler = WorkThreadEndedEvent;
            if (handler != null)
            {
                handler(parent, thread);
            }
        }
    }
}
